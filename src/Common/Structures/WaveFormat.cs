using System;
using System.Runtime.InteropServices;

namespace EvtaZa.Common.Structures
{
	/// <summary>
	/// An audio format, laid out as WAVEFORMATEX.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 2)]
	public class WaveFormat
	{
		/// <summary>WAVE_FORMAT_PCM</summary>
		public const short FormatPcm = 1;
		/// <summary>WAVE_FORMAT_IEEE_FLOAT</summary>
		public const short FormatIeeeFloat = 3;
		/// <summary>WAVE_FORMAT_EXTENSIBLE</summary>
		public const short FormatExtensible = unchecked((short)0xFFFE);

		protected short waveFormatTag;
		protected short channels;
		protected int sampleRate;
		protected int averageBytesPerSecond;
		protected short blockAlign;
		protected short bitsPerSample;
		protected short extraSize;

		/// <summary>
		/// An empty format, filled by marshalling.
		/// </summary>
		protected WaveFormat()
		{
		}

		/// <summary>
		/// A PCM format of the given rate, bits per sample and channels.
		/// </summary>
		public WaveFormat(int rate, int bits, int channels)
		{
			waveFormatTag = FormatPcm;
			this.channels = (short)channels;
			sampleRate = rate;
			bitsPerSample = (short)bits;
			blockAlign = (short)(channels * (bits / 8));
			averageBytesPerSecond = sampleRate * blockAlign;
			extraSize = 0;
		}

		/// <summary>The format tag.</summary>
		public short Encoding { get { return waveFormatTag; } }

		/// <summary>The number of channels.</summary>
		public int Channels { get { return channels; } }

		/// <summary>Frames per second.</summary>
		public int SampleRate { get { return sampleRate; } }

		/// <summary>Bytes per second.</summary>
		public int AverageBytesPerSecond { get { return averageBytesPerSecond; } }

		/// <summary>Bytes per frame.</summary>
		public int BlockAlign { get { return blockAlign; } }

		/// <summary>Bits per sample.</summary>
		public int BitsPerSample { get { return bitsPerSample; } }

		/// <summary>Bytes of format data after WAVEFORMATEX.</summary>
		public int ExtraSize { get { return extraSize; } }

		/// <summary>
		/// Reads a WAVEFORMATEX from native memory; a WaveFormatExtensible when the tag says so.
		/// </summary>
		public static WaveFormat MarshalFromPtr(IntPtr pointer)
		{
			var format = new WaveFormat();
			Marshal.PtrToStructure(pointer, format);
			if (format.Encoding == FormatExtensible && format.ExtraSize >= 22)
			{
				var extensible = new WaveFormatExtensible();
				Marshal.PtrToStructure(pointer, extensible);
				return extensible;
			}
			return format;
		}
	}
}
