using System;

namespace EvtaZa.Common
{
	/// <summary>
	/// A fixed-size, thread-safe ring of bytes. Write takes only what fits.
	/// </summary>
	public class CircularBuffer
	{
		private readonly byte[] m_buffer;
		private readonly object m_lock = new object();
		private int m_writePosition;
		private int m_readPosition;
		private int m_count;

		public CircularBuffer(int size)
		{
			m_buffer = new byte[size];
		}

		/// <summary>
		/// Writes up to count bytes; returns how many fitted.
		/// </summary>
		public int Write(byte[] data, int offset, int count)
		{
			lock (m_lock)
			{
				int written = Math.Min(count, m_buffer.Length - m_count);
				int first = Math.Min(written, m_buffer.Length - m_writePosition);
				Array.Copy(data, offset, m_buffer, m_writePosition, first);
				Array.Copy(data, offset + first, m_buffer, 0, written - first);
				m_writePosition = (m_writePosition + written) % m_buffer.Length;
				m_count += written;
				return written;
			}
		}

		/// <summary>
		/// Reads up to count bytes; returns how many were read.
		/// </summary>
		public int Read(byte[] data, int offset, int count)
		{
			lock (m_lock)
			{
				int read = Math.Min(count, m_count);
				int first = Math.Min(read, m_buffer.Length - m_readPosition);
				Array.Copy(m_buffer, m_readPosition, data, offset, first);
				Array.Copy(m_buffer, 0, data, offset + first, read - first);
				m_readPosition = (m_readPosition + read) % m_buffer.Length;
				m_count -= read;
				return read;
			}
		}

		/// <summary>
		/// The number of bytes buffered.
		/// </summary>
		public int Count
		{
			get
			{
				lock (m_lock)
				{
					return m_count;
				}
			}
		}

		/// <summary>
		/// Drops everything buffered.
		/// </summary>
		public void Reset()
		{
			lock (m_lock)
			{
				m_count = 0;
				m_readPosition = 0;
				m_writePosition = 0;
			}
		}
	}
}
