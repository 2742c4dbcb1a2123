/*
 * Drives shared-mode, event-driven rendering through a Core Audio client. InitializePlayback picks
 * a format the client accepts, initializes the client with an auto-reset event and settles the
 * latency. Play then starts a background thread that refills the device buffer each time the event
 * fires. Callers and the thread share playbackState: Stop sets it to Stopping so the loop exits,
 * and the thread's finally block stops and resets the client, marks the state Stopped, sets
 * playThreadEvent and raises PlaybackStopped. InitializePlayback must run before Play, because the
 * thread relies on the format, render client and event it sets up.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using EvtaZa.CoreAudio.Sessions;
using EvtaZa.CoreAudio.Interfaces;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using EvtaZa.CoreAudio.Devices;
using Curse.Logging;

namespace EvtaZa.CoreAudio.Render
{
	public class CoreRenderManager : IWavePlayer, IWavePosition, IDisposable
	{
		protected readonly LogCategory Logger;
		protected CoreAudioClient AudioClient;
		private CoreRenderClient renderClient;
		protected CoreDevice AudioDevice;
		private IWaveProvider sourceProvider;
		private int bufferFrameCount;
		private byte[] readBuffer;
		private int bytesPerFrame;
		private Thread playbackThread;
		private WaveFormat outputFormat;
		/// <summary>
		/// Volatile because Play and Stop write it from caller threads without the lock, while the
		/// playback loop reads it on every wake-up.
		/// </summary>
		private volatile PlaybackState playbackState;
		/// <summary>
		/// Auto-reset event registered with the client in InitializePlayback; the client signals it
		/// when buffer space frees up, and each wait consumes one signal.
		/// </summary>
		private EventWaitHandle frameEventWaitHandle;
		/// <summary>
		/// Created by the first Stop and set by the playback thread as it exits, so Stop can wait
		/// for the thread to finish.
		/// </summary>
		private ManualResetEvent playThreadEvent;
		private readonly object syncLock;
		private readonly int desiredLatency;
		private readonly string deviceID;
		private readonly CoreDevice device;
		private readonly VolumeStateTracker deviceVolumeState;
		private readonly VolumeStateTracker sessionVolumeState;
		/// <summary>
		/// The device is initialized first; if that throws, the device is disposed and the
		/// exception rethrown. The volume trackers get lambdas, so every read builds a fresh
		/// controller through DeviceVolume or SessionVolume.
		/// </summary>
		public CoreRenderManager(string deviceID, int latency)
		{
			Logger = new LogCategory("CoreRenderManager")
			{
				BetaLevel = LogLevel.Debug
			};
			syncLock = new object();
			this.deviceID = deviceID;
			device = new CoreDevice();
			try
			{
				device.Initialize(deviceID);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "Failed to initialize playback device.");
				device.Dispose();
				throw;
			}
			AudioDevice = device;
			desiredLatency = latency;
			AudioClient = device.AudioClient;
			deviceVolumeState = new VolumeStateTracker(() => DeviceVolume);
			sessionVolumeState = new VolumeStateTracker(() => SessionVolume);
		}
		public event EventHandler<SoundStoppedEventArgs> PlaybackStopped;
		public int DeviceLatencyMilliseconds { get; private set; }
		public int LatencyMilliseconds { get; private set; }
		public PlaybackState PlaybackState
		{
			get
			{
				return playbackState;
			}
		}
		public bool DeviceIsActive
		{
			get
			{
				return playbackState == PlaybackState.Playing;
			}
		}
		public bool DeviceHasFaulted { get; private set; }
		/// <summary>
		/// Sizes readBuffer to the whole device buffer and fills all of it before Start, so the
		/// first period already has data. On each signal it writes only the free frames: buffer
		/// size minus padding, e.g. 960 - 400 = 560 frames. Any exception ends the loop and is
		/// handed to PlaybackStopped.
		/// </summary>
		private void PlaybackThread()
		{
			Exception exception = null;
			IWaveProvider playbackProvider = sourceProvider;
			try
			{
				bufferFrameCount = (int)AudioClient.GetBufferSizeEx();
				// For example, 2 channels of 16-bit samples give 2 * 16 / 8 = 4 bytes per frame.
				bytesPerFrame = outputFormat.Channels * outputFormat.BitsPerSample / 8;
				readBuffer = new byte[bufferFrameCount * bytesPerFrame];
				FillBuffer(playbackProvider, bufferFrameCount);
				AudioClient.Start();
				while (playbackState == PlaybackState.Playing)
				{
					// The timeout lets the loop re-check the state even without a signal, e.g. up
					// to 90 ms at 30 ms latency; a timeout fills nothing.
					bool signaled = frameEventWaitHandle.WaitOne(3 * LatencyMilliseconds);
					if (playbackState == PlaybackState.Playing)
					{
						if (signaled)
						{
							int padding = (int)AudioClient.GetCurrentPaddingEx();
							int framesAvailable = bufferFrameCount - padding;
							if (framesAvailable > 0)
							{
								FillBuffer(playbackProvider, framesAvailable);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				exception = e;
			}
			finally
			{
				// Stop and Reset each catch their own errors, so a failing Stop still lets Reset
				// run and the state still becomes Stopped.
				if (AudioClient != null)
				{
					try
					{
						Logger.Info("Stopping audio client...");
						AudioClient.StopEx();
					}
					catch (HResultException ex)
					{
						Logger.Error(ex, string.Format("HResultException: Audio client failed to stop. [{0}] {1}", ex.ErrorCode, ex.HResult));
					}
					catch (Exception ex)
					{
						Logger.Error(ex, "Unknown Exception: Audio client failed to stop.");
					}
					try
					{
						Logger.Info("Resetting audio client...");
						AudioClient.ResetEx();
					}
					catch (HResultException ex)
					{
						Logger.Error(ex, string.Format("HResultException: Audio client failed to reset. [{0}] {1}", ex.ErrorCode, ex.HResult));
					}
					catch (Exception ex)
					{
						Logger.Error(ex, "Unknown Exception: Audio client failed to reset.");
					}
				}
				// Stopped is written before the event is set, so Stop reads the final state once
				// its wait returns.
				playbackState = PlaybackState.Stopped;
				if (playThreadEvent != null)
				{
					playThreadEvent.Set();
				}
				RaisePlaybackStopped(exception);
			}
		}
		private void RaisePlaybackStopped(Exception exception)
		{
			// The fault flag is sticky: once any stop carries an exception, it stays true.
			DeviceHasFaulted = DeviceHasFaulted || exception != null;
			// The handler is copied to a local, so an unsubscribe between the null check and the
			// call cannot null it.
			EventHandler<SoundStoppedEventArgs> eventHandler = PlaybackStopped;
			if (eventHandler != null)
			{
				eventHandler(this, new SoundStoppedEventArgs(deviceID, exception, null));
			}
		}
		/// <summary>
		/// Requests frameCount frames of device memory, reads up to that many bytes from the
		/// provider into readBuffer and copies what was read. For example, a 1000-byte read at 4
		/// bytes per frame releases 250 frames.
		/// </summary>
		private void FillBuffer(IWaveProvider playbackProvider, int frameCount)
		{
			IntPtr buffer;
			renderClient.GetBufferEx((uint)frameCount, out buffer);
			if (buffer == IntPtr.Zero)
			{
				throw new Exception("Unable to get buffer, pointer is zero");
			}
			int bytesRead = 0;
			try
			{
				int bytesToRead = frameCount * bytesPerFrame;
				bytesRead = playbackProvider.Read(readBuffer, 0, bytesToRead);
				if (bytesRead == 0)
				{
					Logger.Warn("Read operation to playback provider return no data. Playback will be stopped.");
					// Setting Stopped here ends the playback loop at its next state check.
					playbackState = PlaybackState.Stopped;
				}
				Marshal.Copy(readBuffer, 0, buffer, bytesRead);
			}
			finally
			{
				// Every GetBuffer is paired with ReleaseBuffer, even when the read throws, so the
				// next GetBuffer can succeed. Only the frames read are released, so a short read
				// queues no stale bytes.
				renderClient.ReleaseBufferEx((uint)(bytesRead / bytesPerFrame), 0u);
			}
		}
		/// <summary>
		/// From Stopped, a new highest-priority background thread is created. The state becomes
		/// Playing before Start, so the loop condition already holds when the thread begins. From
		/// any other state, only the state flips back to Playing, and a still-running thread
		/// continues. The volume trackers are loaded on every call.
		/// </summary>
		public void Play()
		{
			if (playbackState != PlaybackState.Playing)
			{
				if (playbackState == PlaybackState.Stopped)
				{
					Thread thread = new Thread(PlaybackThread);
					thread.IsBackground = true;
					thread.Priority = ThreadPriority.Highest;
					thread.Name = "CoreRenderManager";
					playbackThread = thread;
					playbackState = PlaybackState.Playing;
					playbackThread.Start();
				}
				else
				{
					playbackState = PlaybackState.Playing;
				}
			}
			sessionVolumeState.Load();
			deviceVolumeState.Load();
		}
		/// <summary>
		/// Returns at once when already stopping or stopped. It tries the lock for up to 50 ms and,
		/// if it gets it, waits up to 1000 ms for the thread's signal. If the state is still not
		/// Stopped after that, or the lock was not taken, the thread is aborted.
		/// </summary>
		public virtual void Stop()
		{
			if (playbackState == PlaybackState.Stopping || playbackState == PlaybackState.Stopped)
			{
				return;
			}
			if (Monitor.TryEnter(syncLock, 50))
			{
				// One event serves every Stop. It is reset before the state changes, so a thread
				// that finishes at once still sets the event that is waited on.
				playThreadEvent = playThreadEvent ?? new ManualResetEvent(false);
				playThreadEvent.Reset();
				playbackState = PlaybackState.Stopping;
				Monitor.Exit(syncLock);
				// Skips the wait when the thread already finished between the state write and this
				// check.
				if (playbackState != PlaybackState.Stopped)
				{
					if (!playThreadEvent.WaitOne(1000))
					{
						Logger.Warn("Failed to cleanly finish playback thread.");
					}
				}
				Array.Clear(readBuffer, 0, readBuffer.Length);
			}
			if (playbackState != PlaybackState.Stopped && playbackThread != null)
			{
				Logger.Debug("Aborting playback thread.");
				playbackThread.Abort();
				playbackThread = null;
			}
			sessionVolumeState.Unload();
			deviceVolumeState.Unload();
		}
		/// <summary>
		/// Fallback order: the requested format; the client's closest match; the mix format; 32-,
		/// 24- and then 16-bit at the requested rate and channel count; 16-bit stereo at that rate.
		/// If none is accepted, NotSupportedException is thrown.
		/// </summary>
		public virtual void InitializePlayback(IWaveProvider waveProvider)
		{
			outputFormat = waveProvider.WaveFormat;
			WaveFormatExtensible closestMatch;
			if (!AudioClient.IsFormatSupported(outputFormat, out closestMatch))
			{
				if (closestMatch == null)
				{
					WaveFormat waveFormat = AudioClient.GetMixFormatEx();
					if (!AudioClient.IsFormatSupported(waveFormat))
					{
						WaveFormatExtensible[] fallbackFormats = new WaveFormatExtensible[]
						{
							new WaveFormatExtensible(outputFormat.SampleRate, 32, outputFormat.Channels),
							new WaveFormatExtensible(outputFormat.SampleRate, 24, outputFormat.Channels),
							new WaveFormatExtensible(outputFormat.SampleRate, 16, outputFormat.Channels)
						};
						// Each candidate is nulled when rejected, so waveFormat is null after the
						// loop only if all three failed.
						foreach (WaveFormatExtensible candidate in fallbackFormats)
						{
							waveFormat = candidate;
							if (AudioClient.IsFormatSupported(waveFormat))
							{
								break;
							}
							waveFormat = null;
						}
						if (waveFormat == null)
						{
							waveFormat = new WaveFormatExtensible(outputFormat.SampleRate, 16, 2);
							if (!AudioClient.IsFormatSupported(waveFormat))
							{
								throw new NotSupportedException("Can't find a supported format to use");
							}
						}
					}
					outputFormat = waveFormat;
				}
				else
				{
					outputFormat = closestMatch;
				}
				Logger.Warn("The requested playback format is NOT supported by the device, but replacement format has been determined: " + outputFormat.ToLabel());
			}
			else
			{
				Logger.Debug("The requested playback format is supported by the device.");
			}
			sourceProvider = waveProvider;
			Logger.Debug("Initializing audio client with the following format: " + outputFormat.ToLabel());
			// A nonzero result aborts setup before the event and render client are set up.
			int result = AudioClient.Initialize(AUDCLNT_SHAREMODE.SHARED, 262144u, 0uL, 0uL, outputFormat, Guid.Empty);
			if (result != 0)
			{
				throw new Exception("Audio client failed to initialize! Error Code: " + result);
			}
			frameEventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
			AudioClient.SetEventHandle(frameEventWaitHandle.SafeWaitHandle.DangerousGetHandle());
			Logger.Debug("Audio client has initialized successfully! Determining stream latency...");
			ulong streamLatency = 0uL;
			try
			{
				streamLatency = AudioClient.GetStreamLatencyEx();
				// Stream latency comes in 100-ns units, so 100000 units / 10000 = 10 ms.
				DeviceLatencyMilliseconds = (int)(streamLatency / 10000);
			}
			catch (Exception e)
			{
				Logger.Error(e, "Failed to get stream latency. The desired latency will be attmped, as a fallback.");
				DeviceLatencyMilliseconds = desiredLatency;
			}
			// The effective latency is the larger of the desired and device latency: desired 20
			// and device 30 give 30; desired 50 and device 30 give 50.
			if (DeviceLatencyMilliseconds > desiredLatency)
			{
				Logger.Warn("Device is unable to achieve the desired latency. The native latency will be used instead.", new
				{
					DesiredLatencyInMs = desiredLatency,
					NativeLatency = streamLatency,
					NativeLatencyInMs = DeviceLatencyMilliseconds
				});
				LatencyMilliseconds = DeviceLatencyMilliseconds;
			}
			else
			{
				Logger.Debug("Device is able to achieve the desired latency.", new
				{
					DesiredLatencyInMs = desiredLatency,
					EstimatedLatencyInMs = DeviceLatencyMilliseconds
				});
				LatencyMilliseconds = desiredLatency;
			}
			renderClient = AudioClient.AudioRenderClient;
		}
		/// <summary>
		/// Each get builds a new controller. On InvalidCastException, a second device for the same
		/// ID is initialized and its endpoint volume is used; that device is disposed when the
		/// using block exits.
		/// </summary>
		public IVolumeController DeviceVolume
		{
			get
			{
				try
				{
					return new EndpointVolumeController(AudioDevice.AudioEndpointVolume, false);
				}
				catch (InvalidCastException)
				{
					using (CoreDevice coreDevice = new CoreDevice())
					{
						coreDevice.Initialize(AudioDevice.DeviceID);
						return new EndpointVolumeController(coreDevice.AudioEndpointVolume, false);
					}
				}
			}
		}
		public IVolumeController SessionVolume
		{
			get
			{
				// Guid.Empty and 0 are passed to GetSimpleAudioVolume as the session GUID and
				// flags.
				return new SessionVolumeController(AudioDevice.SessionManager.GetSimpleAudioVolume(Guid.Empty, 0u), true);
			}
		}
		bool IWavePlayer.IsMuted
		{
			get
			{
				// Builds two controllers on each read and reports muted if either the endpoint or
				// the session is muted.
				return DeviceVolume.IsMuted || SessionVolume.IsMuted;
			}
		}
		public long GetPosition()
		{
			return 0L;
		}
		public WaveFormat OutputWaveFormat
		{
			get
			{
				return outputFormat;
			}
		}
		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Stop runs before the device and event are released, so the playback thread has exited or
		/// been aborted first. The finalizer path releases nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Stop();
				if (device != null)
				{
					device.Dispose();
				}
				if (frameEventWaitHandle != null)
				{
					frameEventWaitHandle.Close();
				}
			}
		}
		~CoreRenderManager()
		{
			Dispose(false);
		}
	}
}
