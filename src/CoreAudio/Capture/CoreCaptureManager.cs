using System;
using System.Runtime.InteropServices;
using System.Threading;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using EvtaZa.CoreAudio.Devices;
using EvtaZa.CoreAudio.Interfaces;
using Curse.Logging;

namespace EvtaZa.CoreAudio.Capture
{
	/// <summary>
	/// Captures from one endpoint in shared, event-driven mode. Call InitializeCaptureDevice
	/// before StartRecording.
	/// </summary>
	public class CoreCaptureManager : IWaveIn, IDisposable
	{
		protected readonly LogCategory Logger;
		protected CoreAudioClient AudioClient;
		protected CoreDevice AudioDevice;
		private CoreCaptureClient captureClient;
		private WaveFormat waveFormat;
		private Thread captureThread;
		private volatile bool recording;
		private EventWaitHandle frameEventWaitHandle;
		private DateTime startTimestamp;
		private readonly int desiredLatency;
		private readonly string deviceID;
		public CoreCaptureManager(string deviceID, int latency)
		{
			Logger = new LogCategory("CoreCaptureManager")
			{
				BetaLevel = LogLevel.Debug
			};
			this.deviceID = deviceID;
			desiredLatency = latency;
			AudioDevice = new CoreDevice();
			try
			{
				AudioDevice.Initialize(deviceID);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Failed to initialize capture device.");
				AudioDevice.Dispose();
				throw;
			}
			AudioClient = AudioDevice.AudioClient;
		}
		public event EventHandler<WaveInEventArgs> DataAvailable;
		public event EventHandler<SoundStoppedEventArgs> RecordingStopped;
		public event EventHandler<CaptureStartedEventArgs> CaptureStarted;
		public event EventHandler<SkewCalcuatedEventArgs> SkewCalcuated;
		/// <summary>
		/// The capture format: the device mix format until set.
		/// </summary>
		public WaveFormat WaveFormat
		{
			get
			{
				return waveFormat ?? (waveFormat = AudioClient.GetMixFormat());
			}
			set
			{
				waveFormat = value;
			}
		}
		public bool DeviceIsActive
		{
			get
			{
				return recording;
			}
		}
		public bool DeviceHasFaulted { get; private set; }
		public IVolumeController DeviceVolume
		{
			get
			{
				return new EndpointVolumeController(AudioDevice.AudioEndpointVolume, false);
			}
		}
		/// <summary>
		/// Initializes the stream in WaveFormat, or in the device's closest match or mix format
		/// when the device does not take it.
		/// </summary>
		public void InitializeCaptureDevice()
		{
			WaveFormatExtensible closestMatch;
			if (!AudioClient.IsFormatSupported(WaveFormat, out closestMatch))
			{
				WaveFormat = closestMatch ?? AudioClient.GetMixFormat();
				if (!AudioClient.IsFormatSupported(WaveFormat))
				{
					throw new NotSupportedException("Can't find a supported format to use");
				}
				Logger.Warn("The requested capture format is NOT supported by the device, using: " + WaveFormat.ToLabel());
			}
			// The buffer holds two latency periods; the duration is in 100 ns units.
			int result = AudioClient.Initialize(AUDCLNT_SHAREMODE.SHARED, 262144u, (ulong)desiredLatency * 20000uL, 0uL, WaveFormat, Guid.Empty);
			if (result != 0)
			{
				throw new Exception("Audio client failed to initialize! Error Code: " + result);
			}
			frameEventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
			AudioClient.SetEventHandleEx(frameEventWaitHandle.SafeWaitHandle.DangerousGetHandle());
			captureClient = AudioClient.AudioCaptureClient;
		}
		public void StartRecording()
		{
			if (recording)
			{
				return;
			}
			startTimestamp = DateTime.UtcNow;
			recording = true;
			captureThread = new Thread(CaptureThread)
			{
				IsBackground = true,
				Priority = ThreadPriority.Highest,
				Name = "CoreCaptureManager"
			};
			captureThread.Start();
		}
		public void StopRecording()
		{
			recording = false;
			if (captureThread != null)
			{
				captureThread.Join();
				captureThread = null;
			}
		}
		private void CaptureThread()
		{
			Exception exception = null;
			bool firstPacket = true;
			try
			{
				AudioClient.StartEx();
				while (recording)
				{
					if (frameEventWaitHandle.WaitOne(3 * desiredLatency))
					{
						ReadPackets(ref firstPacket);
					}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			finally
			{
				try
				{
					AudioClient.StopEx();
					AudioClient.ResetEx();
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Audio client failed to stop.");
				}
				recording = false;
				DeviceHasFaulted = DeviceHasFaulted || exception != null;
				EventHandler<SoundStoppedEventArgs> handler = RecordingStopped;
				if (handler != null)
				{
					handler(this, new SoundStoppedEventArgs(deviceID, exception, null));
				}
			}
		}
		/// <summary>
		/// Reads every waiting packet; a silent packet gives zeros.
		/// </summary>
		private void ReadPackets(ref bool firstPacket)
		{
			while (captureClient.GetNextPacketSizeEx() > 0)
			{
				uint frames, flags;
				IntPtr data = captureClient.GetBufferEx(out frames, out flags);
				byte[] buffer = new byte[frames * WaveFormat.BlockAlign];
				if ((flags & CoreCaptureClient.AUDCLNT_BUFFERFLAGS_SILENT) == 0)
				{
					Marshal.Copy(data, buffer, 0, buffer.Length);
				}
				captureClient.ReleaseBufferEx(frames);
				if (firstPacket)
				{
					firstPacket = false;
					EventHandler<SkewCalcuatedEventArgs> skew = SkewCalcuated;
					if (skew != null)
					{
						skew(this, new SkewCalcuatedEventArgs((int)(DateTime.UtcNow - startTimestamp).TotalMilliseconds));
					}
					EventHandler<CaptureStartedEventArgs> started = CaptureStarted;
					if (started != null)
					{
						started(this, new CaptureStartedEventArgs());
					}
				}
				EventHandler<WaveInEventArgs> available = DataAvailable;
				if (available != null)
				{
					available(this, new WaveInEventArgs(buffer, buffer.Length));
				}
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				StopRecording();
				AudioDevice.Dispose();
				if (frameEventWaitHandle != null)
				{
					frameEventWaitHandle.Close();
				}
			}
		}
		~CoreCaptureManager()
		{
			Dispose(false);
		}
	}
}
