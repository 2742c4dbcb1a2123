// Stand-in for MonoMac.AudioToolbox (the MonoMac binding): the stream and buffer types that
// src/MacAudio uses. Buffers point at native memory, as Core Audio's AudioBufferList does.
using System;

namespace MonoMac.AudioToolbox
{
	/// <summary>
	/// One buffer of an AudioBuffers list: its native memory and its size in bytes.
	/// </summary>
	public struct AudioBuffer
	{
		public int DataByteSize;
		public IntPtr Data;
	}

	/// <summary>
	/// A list of buffers. It owns no memory that a buffer points at.
	/// </summary>
	public class AudioBuffers : IDisposable
	{
		private readonly AudioBuffer[] _buffers;

		public AudioBuffers(int count)
		{
			_buffers = new AudioBuffer[count];
		}

		public int Count
		{
			get { return _buffers.Length; }
		}

		public AudioBuffer this[int index]
		{
			get { return _buffers[index]; }
		}

		/// <summary>Points buffer index at dataByteSize bytes of native memory.</summary>
		public void SetData(int index, IntPtr data, int dataByteSize)
		{
			_buffers[index].Data = data;
			_buffers[index].DataByteSize = dataByteSize;
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The layout of a linear PCM stream.
	/// </summary>
	public struct AudioStreamBasicDescription
	{
		public double SampleRate;
		public AudioFormatType Format;
		public AudioFormatFlags FormatFlags;
		public int BytesPerPacket;
		public int FramesPerPacket;
		public int BytesPerFrame;
		public int ChannelsPerFrame;
		public int BitsPerChannel;
		public int Reserved;
	}

	/// <summary>Describes one packet of a variable-size stream; linear PCM needs none.</summary>
	public struct AudioStreamPacketDescription
	{
	}

	/// <summary>The time of a render cycle.</summary>
	public struct AudioTimeStamp
	{
	}

	public enum AudioFormatType
	{
		LinearPCM = 0x6c70636d, // 'lpcm'
	}

	[Flags]
	public enum AudioFormatFlags
	{
		LinearPCMIsSignedInteger = 4,
	}

	public enum AudioConverterError
	{
		None = 0,
		InvalidOutputSize = 0x696e737a, // 'insz'
	}

	/// <summary>
	/// Asks for numberDataPackets packets of input; the handler points data at them and sets how
	/// many it gave.
	/// </summary>
	public delegate AudioConverterError AudioConverterComplexInputData(ref int numberDataPackets, AudioBuffers data, ref AudioStreamPacketDescription[] dataPacketDescription);
}
