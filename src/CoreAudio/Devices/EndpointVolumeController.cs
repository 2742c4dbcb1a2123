namespace EvtaZa.CoreAudio.Devices
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.Common.Interfaces;
	using EvtaZa.CoreAudio.Interfaces;

	/// <summary>
	/// Device volume through IAudioEndpointVolume.
	/// </summary>
	public class EndpointVolumeController : IVolumeController
	{
		private IAudioEndpointVolume _endpointVolume;
		private readonly bool _release;

		/// <summary>
		/// Wraps the endpoint volume; release says whether Dispose releases it.
		/// </summary>
		public EndpointVolumeController(IAudioEndpointVolume endpointVolume, bool release)
		{
			_endpointVolume = endpointVolume;
			_release = release;
		}

		public float Volume
		{
			get
			{
				float level;
				Marshal.ThrowExceptionForHR(_endpointVolume.GetMasterVolumeLevelScalar(out level));
				return level;
			}
			set { Marshal.ThrowExceptionForHR(_endpointVolume.SetMasterVolumeLevelScalar(value, Guid.Empty)); }
		}

		public bool IsMuted
		{
			get
			{
				bool mute;
				Marshal.ThrowExceptionForHR(_endpointVolume.GetMute(out mute));
				return mute;
			}
			set { Marshal.ThrowExceptionForHR(_endpointVolume.SetMute(value, Guid.Empty)); }
		}

		public void Dispose()
		{
			if (_release && _endpointVolume != null)
			{
				Marshal.ReleaseComObject(_endpointVolume);
			}
			_endpointVolume = null;
		}
	}
}
