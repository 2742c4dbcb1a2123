namespace EvtaZa.CoreAudio
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.Common;
	using EvtaZa.Common.Structures;
	using EvtaZa.CoreAudio.Capture;
	using EvtaZa.CoreAudio.Interfaces;
	using EvtaZa.CoreAudio.Render;

	/// <summary>
	/// Core Audio Client
	/// </summary>
	/// <remarks>
	/// Implementation of IAudioClient
	/// </remarks>
	public class CoreAudioClient : IDisposable, IAudioClient
	{
		#region Private Properties

		/// <summary>
		/// IAudioClient _internal
		/// </summary>
		private IAudioClient	_internal;

		/// <summary>
		/// The _render client
		/// </summary>
		private CoreRenderClient _renderClient;

		/// <summary>
		/// The _capture client
		/// </summary>
		private CoreCaptureClient _captureClient;
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CoreAudioClient"/> class.
		/// </summary>
		/// <param name="audioClient">The audio client.</param>
		public CoreAudioClient(IAudioClient audioClient)
		{
			_internal = audioClient;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the audio render client.
		/// </summary>
		/// <value>The audio render client.</value>
		public CoreRenderClient AudioRenderClient
		{
			// Created on first access and then reused, while a direct GetRenderClient call builds
			// a new wrapper each time.
			get { return _renderClient ?? (_renderClient = GetRenderClient()); }
		}

		/// <summary>
		/// Gets the audio capture client.
		/// </summary>
		/// <value>The audio capture client.</value>
		public CoreCaptureClient AudioCaptureClient
		{
			get { return _captureClient ?? (_captureClient = GetCaptureClient()); }
		}
		#endregion

		/// <summary>
		/// Gets the render client.
		/// </summary>
		/// <returns></returns>
		public CoreRenderClient GetRenderClient()
		{
			object raw;
			try
			{
				// This is the IAudioRenderClient interface ID, which must match the cast below.
				// The service is only available after Initialize has succeeded.
				Marshal.ThrowExceptionForHR(_internal.GetService(new Guid("F294ACFC-3146-4483-A7BF-ADDCA7C260E2"), out raw));
			}
			catch (COMException ex)
			{
				// Only COMException is wrapped. ThrowExceptionForHR maps some HRESULTs to other
				// exception types, and those propagate unwrapped.
				throw new HResultException(ex);
			}

			var client = new CoreRenderClient((IAudioRenderClient)raw);
			return client;
		}

		/// <summary>
		/// Gets the capture client.
		/// </summary>
		/// <returns></returns>
		public CoreCaptureClient GetCaptureClient()
		{
			object raw;
			try
			{
				// This is the IAudioCaptureClient interface ID, which must match the cast below.
				Marshal.ThrowExceptionForHR(_internal.GetService(new Guid("C8ADBD64-E71E-48a0-A4DE-185C395CD317"), out raw));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}

			var client = new CoreCaptureClient((IAudioCaptureClient)raw);
			return client;
		}

		/// <summary>
		/// Initializes the specified share mode.
		/// </summary>
		/// <param name="shareMode">The share mode.</param>
		/// <param name="streamFlags">The stream flags.</param>
		/// <param name="bufferDuration">Duration of the buffer.</param>
		/// <param name="devicePeriod">The device period.</param>
		/// <param name="format">The format.</param>
		/// <param name="audioSessionId">The audio session id.</param>
		/// <returns></returns>
		public int Initialize(AUDCLNT_SHAREMODE shareMode, uint streamFlags, ulong bufferDuration, ulong devicePeriod, WaveFormat format, Guid audioSessionId = default(Guid))
        {
           // The raw HRESULT is returned without throwing. Durations are in 100-nanosecond units,
           // so a 10 ms buffer is 100000.
           return _internal.Initialize(shareMode, streamFlags, bufferDuration, devicePeriod, format, audioSessionId);
        }

		/// <summary>
		/// Gets the size of the buffer.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="HResultException"></exception>
		public uint GetBufferSizeEx()
		{
			uint size;
			try
			{
				// The size is counted in frames, not bytes.
				Marshal.ThrowExceptionForHR(GetBufferSize(out size));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}

			return size;
		}

		/// <summary>
		/// Gets the size of the buffer.
		/// </summary>
		/// <param name="size">The size.</param>
		/// <returns></returns>
		public int GetBufferSize(out uint size)
		{
			var result = _internal.GetBufferSize(out size);
			return result;
		}

		/// <summary>
		/// Gets the stream latency.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="HResultException"></exception>
		public ulong GetStreamLatencyEx()
		{
			ulong latency;
			try
			{
				// Latency is in 100-nanosecond units, so 150000 means 15 ms.
				Marshal.ThrowExceptionForHR(GetStreamLatency(out latency));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
			return latency;
		}

		/// <summary>
		/// Gets the stream latency.
		/// </summary>
		/// <param name="latency">The latency.</param>
		/// <returns></returns>
		public int GetStreamLatency(out ulong latency)
		{
			var result = _internal.GetStreamLatency(out latency);
			return result;
		}

		/// <summary>
		/// Gets the current padding.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="HResultException"></exception>
		public uint GetCurrentPaddingEx()
		{
			uint paddingValue;
			try
			{
				// Padding is the number of frames still queued in the buffer. For example, a
				// 480-frame buffer with 160 frames of padding has 320 frames free.
				Marshal.ThrowExceptionForHR(GetCurrentPadding(out paddingValue));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
			return paddingValue;
		}

		/// <summary>
		/// Gets the current padding.
		/// </summary>
		/// <param name="frameCount">The frame count.</param>
		/// <returns></returns>
		public int GetCurrentPadding(out uint frameCount)
		{
			var result = _internal.GetCurrentPadding(out frameCount);
			return result;
		}

        /// <summary>
        /// Determines whether [is format supported] [the specified format].
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns><c>true</c> if [is format supported] [the specified format]; otherwise, <c>false</c>.</returns>
        public bool IsFormatSupported(WaveFormat format)
		{
		    // The closest-match result is discarded, and callers get only the yes/no answer for
		    // shared mode.
		    WaveFormatExtensible closestMatch;
		    return IsFormatSupported(format, out closestMatch);
		}

        /// <summary>
        /// Determines whether [is format supported] [the specified format].
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="closestMatch">The closest match.</param>
        /// <returns><c>true</c> if [is format supported] [the specified format]; otherwise, <c>false</c>.</returns>
        public bool IsFormatSupported(WaveFormat format, out WaveFormatExtensible closestMatch)
		{
		    // Shared mode is always used here. Use the overload that takes an AUDCLNT_SHAREMODE to
		    // query exclusive mode.
		    var result = _internal.IsFormatSupported(AUDCLNT_SHAREMODE.SHARED, format, out closestMatch);
		    
            // 0 means the format is supported as given. 1 means it is not, and the endpoint
            // suggested an alternative.
            if (result == 0)
			{
				return true;
			}

			if (result == 1)
			{
				return false;
			}
			// ThrowExceptionForHR throws only for failure codes, so any other positive code falls
			// through and returns false.
			Marshal.ThrowExceptionForHR(result);
			return false;
		}

        /// <summary>
        /// Determines whether [is format supported] [the specified share mode].
        /// </summary>
        /// <param name="shareMode">The share mode.</param>
        /// <param name="format">The format.</param>
        /// <param name="closestMatch">The closest match.</param>
        /// <returns>System.Int32.</returns>
        public int IsFormatSupported(AUDCLNT_SHAREMODE shareMode, WaveFormat format, out WaveFormatExtensible closestMatch)
        {
            // The native result is returned unchanged, including 1 for "not supported, closest
            // match offered".
            var result = _internal.IsFormatSupported(shareMode, format, out closestMatch);
            return result;
        }

        /// <summary>
        /// Gets the mix format.
        /// </summary>
        /// <returns></returns>
        public WaveFormatExtensible GetMixFormatEx()
        {
          	IntPtr formatPtr;
            try
            {
                // On failure nothing was allocated, so the throw skips the free below.
                Marshal.ThrowExceptionForHR(GetMixFormat(out formatPtr));
            }
			catch (COMException ex)
			{
                throw new HResultException(ex);
			}

            // The structure must be copied out before the native block is released on the next
            // line. The endpoint allocates that block with task memory, so CoTaskMem is the
            // matching free.
            var format = WaveFormat.MarshalFromPtr(formatPtr);
            Marshal.FreeCoTaskMem(formatPtr);
            // This returns null when the mix format is not a WaveFormatExtensible. Use
            // GetMixFormat for the base type.
            return format as WaveFormatExtensible;
        }

		/// <summary>
		/// Gets the mix format.
		/// </summary>
		/// <returns></returns>
		public WaveFormat GetMixFormat()
		{
			IntPtr formatPtr;
			try
			{
				Marshal.ThrowExceptionForHR(GetMixFormat(out formatPtr));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}

            var format = WaveFormat.MarshalFromPtr(formatPtr);
            Marshal.FreeCoTaskMem(formatPtr);
            return format;
		}

        /// <summary>
        /// Gets the mix format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public int GetMixFormat(out IntPtr format)
		{
			// The caller owns the returned pointer and must release it with Marshal.FreeCoTaskMem.
			var result = _internal.GetMixFormat(out format);
			return result;
		}

		/// <summary>
		/// Gets the default period.
		/// </summary>
		/// <param name="defaultPeriod">The default period.</param>
		/// <returns></returns>
		public int GetDefaultPeriod(out ulong defaultPeriod)
		{
			ulong dummy;
			// The minimum period is requested but thrown away. Only the first output is returned.
			var result = GetDevicePeriod(out defaultPeriod, out dummy);
			return result;
		}

		/// <summary>
		/// Gets the default period ex.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="HResultException"></exception>
		public ulong GetDefaultPeriodEx()
		{
			ulong defaultPeriod, dummy;
			// Failures here surface as whatever ThrowExceptionForHR raises, without wrapping in
			// HResultException.
			Marshal.ThrowExceptionForHR(GetDevicePeriod(out defaultPeriod, out dummy));
			return defaultPeriod;
		}

		/// <summary>
		/// Gets the minimum period.
		/// </summary>
		/// <param name="minimumPeriod">The minimum period.</param>
		/// <returns></returns>
		public int GetMinimumPeriod(out ulong minimumPeriod)
		{
			ulong dummy;
			var result = GetDevicePeriod(out dummy, out minimumPeriod);
			return result;
		}

		/// <summary>
		/// Gets the minimum period ex.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="HResultException"></exception>
		public ulong GetMinimumPeriodEx()
		{
			ulong defaultPeriod, minimumPeriod;
			Marshal.ThrowExceptionForHR(GetDevicePeriod(out defaultPeriod, out minimumPeriod));
			return minimumPeriod;
		}

		/// <summary>
		/// Gets the device period.
		/// </summary>
		/// <param name="processInterval">The process interval.</param>
		/// <param name="minimumInterval">The minimum interval.</param>
		/// <returns></returns>
		public int GetDevicePeriod([Optional] out ulong processInterval, [Optional] out ulong minimumInterval)
		{
			// Both periods are in 100-nanosecond units, so 100000 is 10 ms.
			var result = _internal.GetDevicePeriod(out processInterval, out minimumInterval);
			return result;
		}

		/// <summary>
		/// Starts the ex.
		/// </summary>
		/// <exception cref="HResultException"></exception>
		public void StartEx()
		{
			try
			{
				// The stream must be initialized before Start. In event-driven mode,
				// SetEventHandle must also be called first.
				Marshal.ThrowExceptionForHR(Start());
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
		}

        /// <summary>
        /// Starts this instance.
        /// </summary>
        /// <returns></returns>
        public int Start()
		{
			var result = _internal.Start();
			return result;
		}

		/// <summary>
		/// Stops the ex.
		/// </summary>
		/// <exception cref="HResultException"></exception>
		public void StopEx()
		{
			try
			{
				Marshal.ThrowExceptionForHR(Stop());
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
		}

        /// <summary>
        /// Stops this instance.
        /// </summary>
        /// <returns></returns>
        public int Stop()
		{
			var result = _internal.Stop();
			return result;
		}

		/// <summary>
		/// Resets the ex.
		/// </summary>
		/// <exception cref="HResultException"></exception>
		public void ResetEx()
		{
			try
			{
				// Reset clears buffered data and applies only to a stopped stream.
				Marshal.ThrowExceptionForHR(Reset());
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
		}

        /// <summary>
        /// Resets this instance.
        /// </summary>
        /// <returns></returns>
        public int Reset()
		{
			var result = _internal.Reset();
			return result;
		}

		/// <summary>
		/// Sets the event handle ex.
		/// </summary>
		/// <param name="handle">The handle.</param>
		/// <exception cref="HResultException"></exception>
		public void SetEventHandleEx(IntPtr handle)
		{
			try
			{
				// Used only by streams initialized for event-driven buffering. The handle must
				// stay valid while the stream runs.
				Marshal.ThrowExceptionForHR(SetEventHandle(handle));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
		}

		/// <summary>
		/// Sets the event handle.
		/// </summary>
		/// <param name="handle">The handle.</param>
		/// <returns></returns>
		public int SetEventHandle(IntPtr handle)
		{
			var result = _internal.SetEventHandle(handle);
			return result;
		}

		/// <summary>
		/// Gets the service.
		/// </summary>
		/// <param name="interfaceId">The interface id.</param>
		/// <returns></returns>
		/// <exception cref="HResultException"></exception>
		public object GetService(Guid interfaceId)
		{
			object instancePtr;
			try
			{
				Marshal.ThrowExceptionForHR(GetService(interfaceId, out instancePtr));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
			return instancePtr;
		}

		/// <summary>
		/// Gets the service.
		/// </summary>
		/// <param name="interfaceId">The interface id.</param>
		/// <param name="instancePtr">The instance PTR.</param>
		/// <returns></returns>
		public int GetService(Guid interfaceId, out object instancePtr)
		{
			var result = _internal.GetService(interfaceId, out instancePtr);
			return result;
		}

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged
		/// resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release
		/// only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// The null check makes repeated Dispose calls, and the finalizer after an explicit
			// Dispose, do nothing.
			if (_internal != null)
			{
				// This releases the runtime callable wrapper for the endpoint client. Cached
				// render and capture wrappers are not touched here.
				Marshal.ReleaseComObject(_internal);
				_internal = null;
			}
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="CoreAudioClient"/> class.
		/// </summary>
		~CoreAudioClient()
		{
			Dispose(false);
		}

		#endregion
	}
}
