using System;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;

namespace EvtaZa.Common
{
	/// <summary>
	/// An IWaveProvider fed by AddSamples. Read returns only what is buffered.
	/// </summary>
	public class BufferedWaveProvider : IWaveProvider
	{
		private readonly CircularBuffer m_buffer;

		public BufferedWaveProvider(WaveFormat format, int bufferSeconds)
		{
			WaveFormat = format;
			m_buffer = new CircularBuffer(format.AverageBytesPerSecond * bufferSeconds);
		}

		/// <summary>
		/// When set, bytes that do not fit are dropped; otherwise a full buffer throws.
		/// </summary>
		public bool DiscardOnBufferOverflow { get; set; }

		/// <summary>The number of bytes buffered.</summary>
		public int BufferedBytes
		{
			get { return m_buffer.Count; }
		}

		/// <summary>The format of the buffered bytes.</summary>
		public WaveFormat WaveFormat { get; private set; }

		/// <summary>
		/// Adds bytes to the buffer.
		/// </summary>
		public void AddSamples(byte[] buffer, int offset, int count)
		{
			int written = m_buffer.Write(buffer, offset, count);
			if (written < count && !DiscardOnBufferOverflow)
			{
				throw new InvalidOperationException("Buffer full");
			}
		}

		/// <summary>
		/// Reads up to count buffered bytes.
		/// </summary>
		public int Read(byte[] buffer, int offset, int count)
		{
			return m_buffer.Read(buffer, offset, count);
		}
	}
}
