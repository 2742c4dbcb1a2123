namespace EvtaZa.CoreAudio.Devices
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.CoreAudio.Interfaces;
	using EvtaZa.CoreAudio.Sessions;

	/// <summary>
	/// One Core Audio endpoint with its audio client, endpoint volume and session manager. Each
	/// is activated on first use and released in Dispose.
	/// </summary>
	public class CoreDevice : IDisposable
	{
		private IMMDevice _device;
		private CoreAudioClient _audioClient;
		private IAudioEndpointVolume _endpointVolume;
		private CoreSessionManager _sessionManager;

		/// <summary>
		/// Finds the device by id; throws when there is none.
		/// </summary>
		public void Initialize(string deviceId)
		{
			IMMDevice device;
			Marshal.ThrowExceptionForHR(CoreDeviceClient.EnumeratorFactory().GetDevice(deviceId, out device));
			_device = device;
			DeviceID = deviceId;
		}

		/// <summary>The device id.</summary>
		public string DeviceID { get; private set; }

		/// <summary>The audio client of the device.</summary>
		public CoreAudioClient AudioClient
		{
			get { return _audioClient ?? (_audioClient = new CoreAudioClient((IAudioClient)CoreDeviceClient.Activate(_device, typeof(IAudioClient).GUID))); }
		}

		/// <summary>The endpoint volume of the device.</summary>
		public IAudioEndpointVolume AudioEndpointVolume
		{
			get { return _endpointVolume ?? (_endpointVolume = (IAudioEndpointVolume)CoreDeviceClient.Activate(_device, typeof(IAudioEndpointVolume).GUID)); }
		}

		/// <summary>The session manager of the device.</summary>
		public CoreSessionManager SessionManager
		{
			get { return _sessionManager ?? (_sessionManager = new CoreSessionManager((IAudioSessionManager)CoreDeviceClient.Activate(_device, typeof(IAudioSessionManager).GUID))); }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases what was activated and the device, on explicit Dispose only.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			if (_sessionManager != null)
			{
				_sessionManager.Dispose();
				_sessionManager = null;
			}
			if (_endpointVolume != null)
			{
				Marshal.ReleaseComObject(_endpointVolume);
				_endpointVolume = null;
			}
			if (_audioClient != null)
			{
				_audioClient.Dispose();
				_audioClient = null;
			}
			if (_device != null)
			{
				Marshal.ReleaseComObject(_device);
				_device = null;
			}
		}

		~CoreDevice()
		{
			Dispose(false);
		}
	}
}
