// Stand-in for a Windows Core Audio session: its control (IAudioSessionControl) and its volume
// (ISimpleAudioVolume). A change of value calls the registered IAudioSessionEvents.
using System;
using System.Collections.Generic;
using EvtaZa.CoreAudio.Interfaces;

namespace WindowsAudioStandIn
{
	public class Session : IAudioSessionControl, ISimpleAudioVolume
	{
		private readonly List<IAudioSessionEvents> m_events = new List<IAudioSessionEvents>();
		private string m_displayName = string.Empty;
		private string m_iconPath = string.Empty;
		private Guid m_groupingParam;
		private AudioSessionState m_state = AudioSessionState.AudioSessionStateInactive;
		private float m_volume = 1f;
		private bool m_mute;

		public float Volume { get { return m_volume; } }
		public bool IsMuted { get { return m_mute; } }

		/// <summary>
		/// Changes the activity state, as a stream starting or stopping would.
		/// </summary>
		public void SetState(AudioSessionState state)
		{
			m_state = state;
			Notify(events => events.OnStateChanged(state));
		}

		private void Notify(Action<IAudioSessionEvents> call)
		{
			foreach (var events in m_events.ToArray())
			{
				call(events);
			}
		}

		public int GetState(out AudioSessionState state)
		{
			state = m_state;
			return 0;
		}

		public int GetDisplayName(out string displayName)
		{
			displayName = m_displayName;
			return 0;
		}

		public int SetDisplayName(string displayName, Guid eventContext)
		{
			m_displayName = displayName;
			Notify(events => events.OnDisplayNameChanged(displayName, ref eventContext));
			return 0;
		}

		public int GetIconPath(out string iconPath)
		{
			iconPath = m_iconPath;
			return 0;
		}

		public int SetIconPath(string iconPath, Guid eventContext)
		{
			m_iconPath = iconPath;
			Notify(events => events.OnIconPathChanged(iconPath, ref eventContext));
			return 0;
		}

		public int GetGroupingParam(out Guid groupingId)
		{
			groupingId = m_groupingParam;
			return 0;
		}

		public int SetGroupingParam(Guid groupingId, Guid eventContext)
		{
			m_groupingParam = groupingId;
			Notify(events => events.OnGroupingParamChanged(ref groupingId, ref eventContext));
			return 0;
		}

		public int RegisterAudioSessionNotification(IAudioSessionEvents client)
		{
			m_events.Add(client);
			return 0;
		}

		public int UnregisterAudioSessionNotification(IAudioSessionEvents client)
		{
			m_events.Remove(client);
			return 0;
		}

		public int SetMasterVolume(float level, ref Guid eventContext)
		{
			// Any level is stored and announced here. Windows returns E_INVALIDARG for a level
			// outside 0.0 to 1.0.
			m_volume = level;
			Guid context = eventContext;
			Notify(events => events.OnSimpleVolumeChanged(m_volume, m_mute, ref context));
			return 0;
		}

		public int GetMasterVolume(out float level)
		{
			level = m_volume;
			return 0;
		}

		public int SetMute(bool mute, ref Guid eventContext)
		{
			m_mute = mute;
			Guid context = eventContext;
			Notify(events => events.OnSimpleVolumeChanged(m_volume, m_mute, ref context));
			return 0;
		}

		public int GetMute(out bool mute)
		{
			mute = m_mute;
			return 0;
		}
	}
}
