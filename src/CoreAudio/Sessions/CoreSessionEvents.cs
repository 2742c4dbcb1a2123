namespace EvtaZa.CoreAudio.Sessions
{
    using System;
    using CoreAudio.Interfaces;

    /// <summary>
    /// This class implements events fired when session parameters change.
    /// </summary>
    public class CoreSessionEvents : IAudioSessionEvents
    {
        /// <summary>Display name changed</summary>
        public event EventHandler<OnDisplayNameChangedArgs> DisplayNameChanged;
        /// <summary>Icon path changed</summary>
        public event EventHandler<OnIconPathChangedArgs> IconPathChanged;
        /// <summary>Simple volume changed</summary>
        public event EventHandler<OnSimpleVolumeChangedArgs> SimpleVolumeChanged;
        /// <summary>Channel volume changed</summary>
        public event EventHandler<OnChannelVolumeChangedArgs> ChannelVolumeChanged;
        /// <summary>Grouping parameter changed</summary>
        public event EventHandler<OnGroupingParamChangedArgs> GroupingParamChanged;
        /// <summary>State changed</summary>
        public event EventHandler<OnStateChangedArgs> StateChanged;
        /// <summary>Session disconnected</summary>
        public event EventHandler<OnSessionDisconnectedArgs> SessionDisconnected;

        /// <summary>
        /// Called when display name is changed
        /// </summary>
        /// <param name="displayName">String value of new display name.</param>
        /// <param name="eventContext">Context value that is passed to notification clients.</param>
        /// <returns>HResult</returns>
        public int OnDisplayNameChanged(String displayName, ref Guid eventContext)
        {
            // Copying the delegate to a local before the null check keeps a handler removed on
            // another thread, between the check and the call, from causing a
            // NullReferenceException.
            EventHandler<OnDisplayNameChangedArgs> handler = DisplayNameChanged;
            if (handler != null)
                handler(this, new OnDisplayNameChangedArgs(displayName, eventContext));
            // Returns 0 (S_OK) whether or not anyone is subscribed. An exception thrown by a
            // handler is not caught here, so it leaves this COM callback.
            return 0;
        }

        /// <summary>
        /// Called when the session's icon is changed.
        /// </summary>
        /// <param name="iconPath">
        /// String value of new path for display icon.  The format of the icon
        /// path is "dllname,-resourceid", for example, "%windir%\system32\mydll.dll,-123".
        /// To get a localized display name, use the MUI_PREFIX prefix; for example,
        /// "@%SystemRoot%\System32\mmres.dll,-204".
        /// </param>
        /// <param name="eventContext">Context value that is passed to notification clients</param>
        /// <returns>HResult</returns>
        public int OnIconPathChanged(String iconPath, ref Guid eventContext)
        {
            EventHandler<OnIconPathChangedArgs> handler = IconPathChanged;
            if (handler != null)
                handler(this, new OnIconPathChangedArgs(iconPath, eventContext));
            return 0;
        }

        /// <summary>
        /// Called when the volume level or muting state of the session is changed.
        /// </summary>
        /// <param name="volume">
        /// New level for volume [0.0-1.0] (0 is silence and 1 is full volume)
        /// </param>
        /// <param name="isMuted">New muting state</param>
        /// <param name="eventContext">Context value that is passed to notification clients.</param>
        /// <returns>HResult</returns>
        public int OnSimpleVolumeChanged(float volume, bool isMuted, ref Guid eventContext)
        {
            EventHandler<OnSimpleVolumeChangedArgs> handler = SimpleVolumeChanged;
            if (handler != null)
                handler(this, new OnSimpleVolumeChangedArgs(volume, isMuted, eventContext));
            return 0;
        }

        /// <summary>
        /// Called when the volume level of one of the channels in the session is changed.
        /// </summary>
        /// <param name="channelCount">Number of channels in the session</param>
        /// <param name="newVolumes">
        /// Pointer to an array of volume levels for the audio channels. Each element in the array
        /// contains a volume level for the corresponding channel, where 0.0 is silence and
        /// 1.0 is full volume.
        /// </param>
        /// <param name="channelIndex">Index of the channel whose volume level changed.</param>
        /// <param name="eventContext">Context value that is passed to notification clients.</param>
        /// <returns>HResult</returns>
        public int OnChannelVolumeChanged(uint channelCount, IntPtr newVolumes,
                                          uint channelIndex, ref Guid eventContext)
        {
            // Only the pointer is handed on. The channelCount floats it points at are not copied
            // here.
            EventHandler<OnChannelVolumeChangedArgs> handler = ChannelVolumeChanged;
            if (handler != null)
                handler(this,
                        new OnChannelVolumeChangedArgs(channelCount, newVolumes, channelIndex,
                                                       eventContext));
            return 0;
        }

        /// <summary>
        /// Called when the session's grouping parameter is changed.
        /// </summary>
        /// <param name="groupingId">New value of the grouping parameter.</param>
        /// <param name="eventContext">Context value that is passed to notification clients.</param>
        /// <returns>HResult</returns>
        public int OnGroupingParamChanged(ref Guid groupingId, ref Guid eventContext)
        {
            // Guid is a value type, so the args get copies and handlers cannot change the caller's
            // ref values.
            EventHandler<OnGroupingParamChangedArgs> handler = GroupingParamChanged;
            if (handler != null)
                handler(this, new OnGroupingParamChangedArgs(groupingId, eventContext));
            return 0;
        }

        /// <summary>
        /// Called when the session's stream-activity state changes.
        /// </summary>
        /// <param name="state">New session state</param>
        /// <returns>HResult</returns>
        public int OnStateChanged(AudioSessionState state)
        {
            // This callback and the disconnect callback carry no event context, so their args have
            // no EventContext.
            EventHandler<OnStateChangedArgs> handler = StateChanged;
            if (handler != null)
                handler(this, new OnStateChangedArgs(state));
            return 0;
        }

        /// <summary>
        /// Called when the session is disconnected
        /// </summary>
        /// <param name="disconnectReason">Why it was disconnected</param>
        /// <returns>HResult</returns>
        public int OnSessionDisconnected(AudioSessionDisconnectReason disconnectReason)
        {
            EventHandler<OnSessionDisconnectedArgs> handler = SessionDisconnected;
            if (handler != null)
                handler(this, new OnSessionDisconnectedArgs(disconnectReason));
            return 0;
        }
    }

    /// <summary>
    /// Properties have private setters, so every handler of one notification sees the same values.
    /// </summary>
    public class OnSessionDisconnectedArgs : EventArgs
    {
        public OnSessionDisconnectedArgs(AudioSessionDisconnectReason disconnectReason)
        {
            DisconnectReason = disconnectReason;
        }

        public AudioSessionDisconnectReason DisconnectReason { get; private set; }
    }

    public class OnStateChangedArgs : EventArgs
    {
        public OnStateChangedArgs(AudioSessionState sessionState)
        {
            SessionState = sessionState;
        }

        public AudioSessionState SessionState { get; private set; }
    }

    public class OnGroupingParamChangedArgs : EventArgs
    {
        public OnGroupingParamChangedArgs(Guid groupingId, Guid eventContext)
        {
            EventContext = eventContext;
            GroupingId = groupingId;
        }

        public Guid EventContext { get; private set; }

        public Guid GroupingId { get; private set; }
    }

    public class OnChannelVolumeChangedArgs : EventArgs
    {
        public OnChannelVolumeChangedArgs(uint channelCount, IntPtr newVolumes,
                                          uint channelIndex, Guid eventContext)
        {
            EventContext = eventContext;
            ChannelCount = channelCount;
            // The args hold the raw pointer, not a copy of the volumes. Reading them later depends
            // on the caller's memory still being valid.
            NewVolumes = newVolumes;
            ChannelIndex = channelIndex;
        }

        public Guid EventContext { get; private set; }

        public uint ChannelCount { get; private set; }

        public IntPtr NewVolumes { get; private set; }

        /// <summary>
        /// Zero-based index into NewVolumes, from 0 to ChannelCount - 1. For example, with
        /// ChannelCount 2 and ChannelIndex 1, the changed level is the float at NewVolumes + 4
        /// bytes.
        /// </summary>
        public uint ChannelIndex { get; private set; }
    }

    public class OnSimpleVolumeChangedArgs : EventArgs
    {
        public OnSimpleVolumeChangedArgs(float volume, bool isMuted, Guid eventContext)
        {
            EventContext = eventContext;
            Volume = volume;
            IsMuted = isMuted;
        }

        public Guid EventContext { get; private set; }

        public float Volume { get; private set; }

        public bool IsMuted { get; private set; }
    }

    public class OnIconPathChangedArgs : EventArgs
    {
        public OnIconPathChangedArgs(String iconPath, Guid eventContext)
        {
            EventContext = eventContext;
            IconPath = iconPath;
        }

        public Guid EventContext { get; private set; }

        public String IconPath { get; private set; }
    }

    public class OnDisplayNameChangedArgs : EventArgs
    {
        public OnDisplayNameChangedArgs(String displayName, Guid eventContext)
        {
            EventContext = eventContext;
            DisplayName = displayName;
        }

        public Guid EventContext { get; private set; }

        public String DisplayName { get; private set; }
    }
}
