/*
 * Produces a sine tone as a wave provider and measures a tone's frequency from raw bytes, for the
 * capture and playback tests. Read writes the same half-amplitude sample to each channel, as
 * 16-bit integers or 32-bit floats by BitsPerSample, and keeps the phase across calls through a
 * running frame counter until TotalFrames. Frequency counts rising zero crossings on channel 0.
 */
using System;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;

namespace EvtaZa.Audio.Tests
{
	/// <summary>
	/// Test helpers: a sine tone provider and a zero-crossing frequency count.
	/// </summary>
	public class Tone : IWaveProvider
	{
		private readonly double m_frequency;
		private readonly int m_framesPerRead;
		private long m_frame;

		public Tone(WaveFormat format, double frequency, int totalFrames = int.MaxValue, int framesPerRead = int.MaxValue)
		{
			WaveFormat = format;
			m_frequency = frequency;
			TotalFrames = totalFrames;
			m_framesPerRead = framesPerRead;
		}

		public WaveFormat WaveFormat { get; private set; }

		public long TotalFrames { get; private set; }

		public int Read(byte[] buffer, int offset, int count)
		{
			// Whole frames that fit in count, capped by framesPerRead and the frames left; for
			// example, 16-bit stereo (BlockAlign 4) with count 1000 gives 250 frames, or 100 when
			// framesPerRead is 100, and 0 once TotalFrames is reached.
			int frames = (int)Math.Min(Math.Min(count / WaveFormat.BlockAlign, m_framesPerRead), TotalFrames - m_frame);
			int bytes = WaveFormat.BitsPerSample / 8;
			for (int f = 0; f < frames; f++, m_frame++)
			{
				double value = 0.5 * Math.Sin(2 * Math.PI * m_frequency * m_frame / WaveFormat.SampleRate);
				for (int c = 0; c < WaveFormat.Channels; c++)
				{
					int index = offset + f * WaveFormat.BlockAlign + c * bytes;
					if (bytes == 4)
						Array.Copy(BitConverter.GetBytes((float)value), 0, buffer, index, 4);
					else
						Array.Copy(BitConverter.GetBytes((short)(value * 32767)), 0, buffer, index, 2);
				}
			}
			return frames * WaveFormat.BlockAlign;
		}

		/// <summary>
		/// The frequency of channel 0 of bytes in format, counted by rising zero crossings.
		/// </summary>
		public static double Frequency(byte[] data, int length, WaveFormat format)
		{
			int bytes = format.BitsPerSample / 8;
			int frames = length / format.BlockAlign;
			int crossings = 0, first = -1, last = -1;
			double previous = 0;
			for (int f = 0; f < frames; f++)
			{
				int index = f * format.BlockAlign;
				double value = bytes == 4 ? BitConverter.ToSingle(data, index) : BitConverter.ToInt16(data, index);
				if (f > 0 && previous < 0 && value >= 0)
				{
					if (first < 0) first = f; else crossings++;
					last = f;
				}
				previous = value;
			}
			// Counts crossings after the first and divides by the frames between the first and
			// last; a 1 kHz tone at 16000 Hz crosses every 16 frames, so 10 over 160 frames gives
			// 10 × 16000 / 160 = 1000. Fewer than two crossings return 0.
			return crossings == 0 ? 0 : crossings * (double)format.SampleRate / (last - first);
		}
	}
}
