/*
 * Wraps a volume controller together with a second disposable. Volume and mute pass through to the
 * controller until disposal. After disposal, reads return 0 and false, and writes are logged and
 * dropped. Dispose releases the controller and then the owner, nulling each, so a second call does
 * nothing more.
 */
using System;
using EvtaZa.Common.Interfaces;
using Curse.Logging;

namespace EvtaZa.Interop
{
    internal sealed class OwnedVolumeController : IVolumeController, IDisposable
    {
        private static readonly LogCategory Logger = new LogCategory( "OwnedVolumeController" );
        private IDisposable m_owner;
        private IVolumeController m_controller;

        public OwnedVolumeController( IDisposable owner, IVolumeController controller )
        {
            m_owner = owner;
            m_controller = controller;
        }

        public float Volume
        {
            get
            {
                // The field is read once, so the null check and the call use the same reference
                // even if Dispose clears the field in between.
                IVolumeController VC = m_controller;
                return ( VC == null ? 0f : VC.Volume );
            }
            set
            {
                IVolumeController VC = m_controller;
                if( VC != null )
                {
                    VC.Volume = value;
                }
                else
                {
                    Logger.Warn( "Skipping set_Volume, controller was disposed" );
                }
            }
        }

        public bool IsMuted
        {
            get
            {
                IVolumeController VC = m_controller;
                return VC != null && VC.IsMuted;
            }
            set
            {
                IVolumeController VC = m_controller;
                if( VC != null )
                {
                    VC.IsMuted = value;
                }
                else
                {
                    Logger.Warn( "Skipping set_IsMuted, controller was disposed" );
                }
            }
        }
        public void Dispose()
        {
            // The controller is released before the owner.
            if( m_controller != null )
            {
                m_controller.Dispose();
                m_controller = null;
            }
            if( m_owner != null )
            {
                m_owner.Dispose();
                m_owner = null;
            }
        }
    }
}
