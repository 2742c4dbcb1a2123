/*
 * Passes each new-session callback on to subscribers of an internal event, with the session
 * control wrapped in NewSessionArgs, so only code in this assembly can listen.
 */
namespace EvtaZa.CoreAudio.Sessions
{
    using System;

    public class CoreSessionNotification : CoreAudio.Interfaces.IAudioSessionNotification
    {
        internal event EventHandler<NewSessionArgs> SessionCreated;

        public void OnSessionCreated(CoreAudio.Interfaces.IAudioSessionControl NewSession)
        {
            // The delegate is copied first so the null check and the call both use the same
            // handler list, even if a subscriber leaves in between.
            EventHandler<NewSessionArgs> handler = SessionCreated;
            if (handler != null)
                handler(this, new NewSessionArgs(NewSession));
        }
    }

    public class NewSessionArgs : EventArgs
    {
        public NewSessionArgs(CoreAudio.Interfaces.IAudioSessionControl s)
        {
            session = s;
        }

        public CoreAudio.Interfaces.IAudioSessionControl session { get; private set; }
    }
}
