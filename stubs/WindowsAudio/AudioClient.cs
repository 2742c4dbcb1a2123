// Stand-in for a Windows Core Audio stream (IAudioClient with its IAudioRenderClient and
// IAudioCaptureClient services) in shared mode. A running render stream plays its buffer out in
// real time, one 10 ms period at a time, into Device.Rendered; a running capture stream produces a
// 1 kHz tone in real time, one packet a period. Both signal the event handle once a period.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using EvtaZa.Common;
using EvtaZa.Common.Structures;
using EvtaZa.CoreAudio.Interfaces;
using Microsoft.Win32.SafeHandles;

namespace WindowsAudioStandIn
{
	public class AudioClient : IAudioClient, IAudioRenderClient, IAudioCaptureClient
	{
		public const int S_FALSE = 1;
		public const int AUDCLNT_E_NOT_INITIALIZED = unchecked((int)0x88890001);
		public const int AUDCLNT_E_ALREADY_INITIALIZED = unchecked((int)0x88890002);
		public const int AUDCLNT_E_WRONG_ENDPOINT_TYPE = unchecked((int)0x88890003);
		public const int AUDCLNT_E_NOT_STOPPED = unchecked((int)0x88890005);
		public const int AUDCLNT_E_BUFFER_TOO_LARGE = unchecked((int)0x88890006);
		public const int AUDCLNT_E_OUT_OF_ORDER = unchecked((int)0x88890007);
		public const int AUDCLNT_E_UNSUPPORTED_FORMAT = unchecked((int)0x88890008);
		public const int AUDCLNT_E_EVENTHANDLE_NOT_SET = unchecked((int)0x88890014);
		public const uint AUDCLNT_STREAMFLAGS_EVENTCALLBACK = 0x40000;
		/// <summary>The device period: 10 ms in 100 ns units.</summary>
		public const long Period = 100000;

		private readonly Device m_device;
		private readonly object m_lock = new object();
		private WaveFormat m_format;
		private byte[] m_buffer;
		private int m_bufferFrames;
		private int m_periodFrames;
		private int m_queuedFrames;
		private int m_readPosition;
		private IntPtr m_shared = IntPtr.Zero;
		private readonly Queue<byte[]> m_packets = new Queue<byte[]>();
		private long m_toneFrame;
		private EventWaitHandle m_event;
		private Thread m_thread;
		private volatile bool m_running;

		public AudioClient(Device device)
		{
			m_device = device;
		}

		public int Initialize(AUDCLNT_SHAREMODE shareMode, uint streamFlags, ulong bufferDuration, ulong devicePeriod, WaveFormat format, Guid audioSessionId)
		{
			if (m_format != null)
				return AUDCLNT_E_ALREADY_INITIALIZED;
			WaveFormatExtensible closest;
			if (IsFormatSupported(shareMode, format, out closest) != 0)
				return AUDCLNT_E_UNSUPPORTED_FORMAT;
			m_format = format;
			m_periodFrames = (int)(format.SampleRate * Period / 10000000);
			m_bufferFrames = (int)Math.Max(format.SampleRate * (long)bufferDuration / 10000000, 2 * m_periodFrames);
			m_buffer = new byte[m_bufferFrames * format.BlockAlign];
			m_shared = Marshal.AllocHGlobal(m_buffer.Length);
			if ((streamFlags & AUDCLNT_STREAMFLAGS_EVENTCALLBACK) == 0)
				m_event = new EventWaitHandle(false, EventResetMode.AutoReset);
			return 0;
		}

		public int GetBufferSize(out uint size)
		{
			size = (uint)m_bufferFrames;
			return m_format == null ? AUDCLNT_E_NOT_INITIALIZED : 0;
		}

		public int GetStreamLatency(out ulong latency)
		{
			latency = Period;
			return m_format == null ? AUDCLNT_E_NOT_INITIALIZED : 0;
		}

		public int GetCurrentPadding(out uint frameCount)
		{
			lock (m_lock)
			{
				frameCount = (uint)(m_device.Flow == EDataFlow.eRender ? m_queuedFrames : m_packets.Count * m_periodFrames);
			}
			return m_format == null ? AUDCLNT_E_NOT_INITIALIZED : 0;
		}

		/// <summary>
		/// Shared mode: the mix format is supported; another PCM or float format at the mix rate
		/// gets S_FALSE with the mix format as closest match; anything else is unsupported.
		/// </summary>
		public int IsFormatSupported(AUDCLNT_SHAREMODE shareMode, WaveFormat format, out WaveFormatExtensible closestMatch)
		{
			closestMatch = null;
			WaveFormat mix = m_device.MixFormat;
			if (!m_device.AcceptsFormats)
				return S_FALSE;
			if (format.SampleRate == mix.SampleRate && format.Channels == mix.Channels && format.BitsPerSample == mix.BitsPerSample && format.IsFloat() == mix.IsFloat())
				return 0;
			if (format.SampleRate != mix.SampleRate || format.Channels < 1 || (format.BitsPerSample != 16 && format.BitsPerSample != 24 && format.BitsPerSample != 32))
				return AUDCLNT_E_UNSUPPORTED_FORMAT;
			closestMatch = new WaveFormatExtensible(mix.SampleRate, mix.BitsPerSample, mix.Channels);
			return S_FALSE;
		}

		public int GetMixFormat(out IntPtr format)
		{
			format = Marshal.AllocCoTaskMem(Marshal.SizeOf(m_device.MixFormat));
			Marshal.StructureToPtr(m_device.MixFormat, format, false);
			return 0;
		}

		public int GetDevicePeriod(out ulong processInterval, out ulong minimumInterval)
		{
			processInterval = Period;
			minimumInterval = Period / 3;
			return 0;
		}

		public int Start()
		{
			if (m_format == null)
				return AUDCLNT_E_NOT_INITIALIZED;
			if (m_running)
				return AUDCLNT_E_NOT_STOPPED;
			if (m_event == null)
				return AUDCLNT_E_EVENTHANDLE_NOT_SET;
			m_running = true;
			m_thread = new Thread(Run) { IsBackground = true, Name = "Stand-in audio engine" };
			m_thread.Start();
			return 0;
		}

		public int Stop()
		{
			if (m_format == null)
				return AUDCLNT_E_NOT_INITIALIZED;
			if (!m_running)
				return S_FALSE;
			m_running = false;
			m_thread.Join();
			return 0;
		}

		public int Reset()
		{
			if (m_format == null)
				return AUDCLNT_E_NOT_INITIALIZED;
			if (m_running)
				return AUDCLNT_E_NOT_STOPPED;
			lock (m_lock)
			{
				m_queuedFrames = 0;
				m_packets.Clear();
			}
			return 0;
		}

		public int SetEventHandle(IntPtr handle)
		{
			if (m_format == null)
				return AUDCLNT_E_NOT_INITIALIZED;
			// Unlike IAudioClient, which returns AUDCLNT_E_EVENTHANDLE_NOT_EXPECTED unless
			// Initialize got AUDCLNT_STREAMFLAGS_EVENTCALLBACK, this stub takes the handle in
			// either case and replaces any event it made itself.
			m_event = new EventWaitHandle(false, EventResetMode.AutoReset) { SafeWaitHandle = new SafeWaitHandle(handle, false) };
			return 0;
		}

		public int GetService(Guid interfaceId, out object instancePtr)
		{
			instancePtr = null;
			if (m_format == null)
				return AUDCLNT_E_NOT_INITIALIZED;
			bool render = m_device.Flow == EDataFlow.eRender;
			if ((render && interfaceId == typeof(IAudioRenderClient).GUID) || (!render && interfaceId == typeof(IAudioCaptureClient).GUID))
				instancePtr = this;
			return instancePtr == null ? AUDCLNT_E_WRONG_ENDPOINT_TYPE : 0;
		}

		/// <summary>
		/// The audio engine: one period each 10 ms of real time.
		/// </summary>
		private void Run()
		{
			var clock = Stopwatch.StartNew();
			long periods = 0;
			while (m_running)
			{
				while (periods < clock.ElapsedTicks * 100 / Stopwatch.Frequency)
				{
					periods++;
					if (m_device.Flow == EDataFlow.eRender)
						PlayPeriod();
					else
						CapturePeriod();
					m_event.Set();
				}
				Thread.Sleep(2);
			}
		}

		private void PlayPeriod()
		{
			lock (m_lock)
			{
				int frames = Math.Min(m_queuedFrames, m_periodFrames);
				int bytes = frames * m_format.BlockAlign;
				int start = m_readPosition * m_format.BlockAlign;
				int first = Math.Min(bytes, m_buffer.Length - start);
				m_device.Rendered.Write(m_buffer, start, first);
				m_device.Rendered.Write(m_buffer, 0, bytes - first);
				float peak = 0;
				for (int i = 0; i < bytes; i += m_format.BitsPerSample / 8)
				{
					int index = (start + i) % m_buffer.Length;
					float sample = m_format.IsFloat() ? BitConverter.ToSingle(m_buffer, index) : BitConverter.ToInt16(m_buffer, index) / 32768f;
					peak = Math.Max(peak, Math.Abs(sample));
				}
				m_device.Peak = peak;
				m_readPosition = (m_readPosition + frames) % m_bufferFrames;
				m_queuedFrames -= frames;
			}
		}

		private void CapturePeriod()
		{
			var packet = new byte[m_periodFrames * m_format.BlockAlign];
			int bytesPerSample = m_format.BitsPerSample / 8;
			for (int frame = 0; frame < m_periodFrames; frame++, m_toneFrame++)
			{
				float value = (float)(0.5 * Math.Sin(2 * Math.PI * 1000 * m_toneFrame / m_format.SampleRate));
				byte[] sample = m_format.IsFloat() ? BitConverter.GetBytes(value) : BitConverter.GetBytes((short)(value * 32767));
				for (int channel = 0; channel < m_format.Channels; channel++)
					Array.Copy(sample, 0, packet, frame * m_format.BlockAlign + channel * bytesPerSample, bytesPerSample);
			}
			lock (m_lock)
			{
				// Once the buffer is full, new packets are dropped with no
				// AUDCLNT_BUFFERFLAGS_DATA_DISCONTINUITY flag on the next read, as capture
				// GetBuffer always reports flags 0 and positions 0.
				if (m_packets.Count * m_periodFrames < m_bufferFrames)
					m_packets.Enqueue(packet);
			}
		}

		/// <summary>
		/// IAudioRenderClient.GetBuffer: room for frames after what is queued.
		/// </summary>
		public int GetBuffer(uint numFramesRequested, out IntPtr data)
		{
			data = IntPtr.Zero;
			lock (m_lock)
			{
				// Unlike IAudioRenderClient, a second GetBuffer before ReleaseBuffer is not
				// refused with AUDCLNT_E_OUT_OF_ORDER, and every call returns the same shared
				// block.
				if (numFramesRequested > m_bufferFrames - m_queuedFrames)
					return AUDCLNT_E_BUFFER_TOO_LARGE;
			}
			data = m_shared;
			return 0;
		}

		/// <summary>
		/// IAudioRenderClient.ReleaseBuffer: queues the frames written.
		/// </summary>
		public int ReleaseBuffer(uint numFramesWritten, uint flags)
		{
			lock (m_lock)
			{
				// flags is ignored here, so a release marked AUDCLNT_BUFFERFLAGS_SILENT still
				// queues whatever bytes the shared block holds, where the real service plays
				// silence; numFramesWritten is not checked against the frames GetBuffer allowed
				// either.
				int bytes = (int)numFramesWritten * m_format.BlockAlign;
				int start = (m_readPosition + m_queuedFrames) % m_bufferFrames * m_format.BlockAlign;
				int first = Math.Min(bytes, m_buffer.Length - start);
				Marshal.Copy(m_shared, m_buffer, start, first);
				Marshal.Copy(m_shared + first, m_buffer, 0, bytes - first);
				m_queuedFrames += (int)numFramesWritten;
			}
			return 0;
		}

		/// <summary>
		/// IAudioCaptureClient.GetBuffer: the oldest packet.
		/// </summary>
		public int GetBuffer(out IntPtr data, out uint numFramesToRead, out uint flags, out ulong devicePosition, out ulong qpcPosition)
		{
			flags = 0;
			devicePosition = qpcPosition = 0;
			lock (m_lock)
			{
				if (m_packets.Count == 0)
				{
					data = IntPtr.Zero;
					numFramesToRead = 0;
					return 0x08890001;
				}
				byte[] packet = m_packets.Peek();
				Marshal.Copy(packet, 0, m_shared, packet.Length);
				data = m_shared;
				numFramesToRead = (uint)m_periodFrames;
			}
			return 0;
		}

		/// <summary>
		/// IAudioCaptureClient.ReleaseBuffer: drops the packet that was read.
		/// </summary>
		public int ReleaseBuffer(uint numFramesRead)
		{
			lock (m_lock)
			{
				if (m_packets.Count == 0)
					return AUDCLNT_E_OUT_OF_ORDER;
				// numFramesRead is ignored, so a release of 0 frames still drops the packet,
				// whereas IAudioCaptureClient keeps it for the next GetBuffer.
				m_packets.Dequeue();
			}
			return 0;
		}

		public int GetNextPacketSize(out uint numFramesInNextPacket)
		{
			lock (m_lock)
			{
				numFramesInNextPacket = (uint)(m_packets.Count == 0 ? 0 : m_periodFrames);
			}
			return 0;
		}
	}
}
