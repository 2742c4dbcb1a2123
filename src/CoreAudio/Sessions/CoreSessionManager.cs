namespace EvtaZa.CoreAudio.Sessions
{
    using System;
    using System.Runtime.InteropServices;
    using CoreAudio.Devices;

    /// <summary>
    /// Owns the wrapped session manager and releases it in Dispose. Each getter returns a new
    /// wrapper that the caller owns.
    /// </summary>
    public class CoreSessionManager : IDisposable
    {
        private CoreAudio.Interfaces.IAudioSessionManager m_AudioSessionManager = null;

        internal CoreSessionManager(CoreAudio.Interfaces.IAudioSessionManager mgr)
        {
            m_AudioSessionManager = mgr;
        }

        public CoreSessionControl GetAudioSessionControl(Guid sessionId = default(Guid),uint streamFlags = 0)
        {
            CoreAudio.Interfaces.IAudioSessionControl sessionControl;
            // A failing HRESULT throws here, so no wrapper is built after a failure.
            Marshal.ThrowExceptionForHR(m_AudioSessionManager.GetAudioSessionControl(sessionId,streamFlags, out sessionControl));
            return new CoreSessionControl(sessionControl);
        }


        public CoreSimpleVolume GetSimpleAudioVolume(Guid sessionId = default(Guid),
                                                 uint streamFlags = 0)
        {
            CoreAudio.Interfaces.ISimpleAudioVolume simpleVolume;
            Marshal.ThrowExceptionForHR(m_AudioSessionManager.GetSimpleAudioVolume(sessionId,
                                                           streamFlags,
                                                           out simpleVolume));
            return new CoreSimpleVolume(simpleVolume);
        }

        #region IDisposable Members

        /// <summary>
        /// Implements the Dispose() method for the IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Allows an object to try to free resources and perform other cleanup operations before
        /// it is reclaimed by garbage collection.
        /// </summary>
        ~CoreSessionManager()
        {
            // Passing false releases nothing, so the COM object is released only through Dispose.
            Dispose(false);
        }

        /// <summary>
        /// Releases the resources used by the object
        /// </summary>
        /// <param name="disposing">true if Dispose() was called, false if the destructor is running.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_AudioSessionManager != null)
                {
                    // Nulling the field makes a second Dispose do nothing. The getters must not be
                    // called after Dispose, because the field is then null.
                    Marshal.ReleaseComObject(m_AudioSessionManager);
                    m_AudioSessionManager = null;
                }
            }
        }

        #endregion
    }


}
