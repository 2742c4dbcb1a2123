// Stand-in for a Windows Core Audio endpoint's volume (IAudioEndpointVolume) and peak meter
// (IAudioMeterInformation).
using System;
using EvtaZa.CoreAudio.Interfaces;

namespace WindowsAudioStandIn
{
	public class EndpointVolume : IAudioEndpointVolume, IAudioMeterInformation
	{
		/// <summary>E_INVALIDARG</summary>
		private const int E_INVALIDARG = unchecked((int)0x80070057);
		/// <summary>E_NOTIMPL</summary>
		private const int E_NOTIMPL = unchecked((int)0x80004001);

		private readonly Device m_device;

		public EndpointVolume(Device device)
		{
			m_device = device;
			Level = 1f;
		}

		public float Level { get; set; }
		public bool Mute { get; set; }

		public int SetMasterVolumeLevelScalar(float level, Guid eventContext)
		{
			if (level < 0f || level > 1f)
				return E_INVALIDARG;
			Level = level;
			return 0;
		}

		public int GetMasterVolumeLevelScalar(out float level)
		{
			level = Level;
			return 0;
		}

		public int SetMute(bool mute, Guid eventContext)
		{
			Mute = mute;
			return 0;
		}

		public int GetMute(out bool mute)
		{
			mute = Mute;
			return 0;
		}

		public int GetPeakValue(out float peak)
		{
			// The peak is whatever was last assigned to Device.Peak, not a level measured from the
			// audio.
			peak = m_device.Peak;
			return 0;
		}

		/// <summary>
		/// Control-change callbacks, channel counts, decibel levels and per-channel volumes all
		/// return E_NOTIMPL here, with reads giving 0. Windows implements these methods.
		/// </summary>
		public int RegisterControlChangeNotify(IntPtr notify) { return E_NOTIMPL; }
		public int UnregisterControlChangeNotify(IntPtr notify) { return E_NOTIMPL; }
		public int GetChannelCount(out uint channelCount) { channelCount = 0; return E_NOTIMPL; }
		public int SetMasterVolumeLevel(float levelDB, Guid eventContext) { return E_NOTIMPL; }
		public int GetMasterVolumeLevel(out float levelDB) { levelDB = 0; return E_NOTIMPL; }
		public int SetChannelVolumeLevel(uint channel, float levelDB, Guid eventContext) { return E_NOTIMPL; }
		public int SetChannelVolumeLevelScalar(uint channel, float level, Guid eventContext) { return E_NOTIMPL; }
		public int GetChannelVolumeLevel(uint channel, out float levelDB) { levelDB = 0; return E_NOTIMPL; }
		public int GetChannelVolumeLevelScalar(uint channel, out float level) { level = 0; return E_NOTIMPL; }
	}
}
