using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.RalroRen.Helpers;
using EvtaZa.RalroRen.Interfaces;
using EvtaZa.RalroRen.Structures;

namespace EvtaZa.RalroRen
{
    /// <summary>
    /// Implements the ralroren device client using DirectSound devices
    /// </summary>
    public class CurseDirectSoundClient : ICurseDeviceClient, IDisposable
    {
        private Timer m_pollingTimer;
        private AudioMixerSnapshot m_currentSnapshot;
        private bool m_disposed;

        public CurseDirectSoundClient()
        {
        }

        /// <summary>
        /// Initializes the client without polling, so DeviceDefaultChanged is never raised.
        /// </summary>
        public void Initialize()
        {
            Initialize( 0 );
        }

        /// <summary>
        /// Initializes the client; a positive interval (ms) polls the default devices and raises
        /// DeviceDefaultChanged when one changes.
        /// </summary>
        public void Initialize( int pollingInterval )
        {
            // DirectSound needs no set-up: each call enumerates afresh.
            if( pollingInterval > 0 )
            {
                // The baseline is taken before the timer starts, so the first poll compares
                // against the state at start-up.
                m_currentSnapshot = GetInitialSnapshot();

                m_pollingTimer = new Timer( pollingInterval );
                // AutoReset is off, so the handler restarts the timer itself and polls never overlap.
                m_pollingTimer.AutoReset = false;
                m_pollingTimer.Elapsed += ( sender, e ) =>
                {
                    m_pollingTimer.Stop();
                    try
                    {
                        PollForChanges();
                    }
                    finally
                    {
                        // A poll that throws is retried on the next tick. The lock keeps Dispose
                        // from running between the check and Start.
                        lock( m_pollingTimer )
                        {
                            if( !m_disposed )
                            {
                                m_pollingTimer.Start();
                            }
                        }
                    }
                };
                m_pollingTimer.Start();
            }
        }

        private AudioMixerSnapshot GetInitialSnapshot()
        {
            AudioMixerSnapshot snapshot;

            snapshot = new AudioMixerSnapshot();
            snapshot.Devices = new List<AudioDeviceInfo>( GetAllDevices() );
            snapshot.DefaultRenderDevice = GetDefaultRenderDevice();
            snapshot.DefaultCaptureDevice = GetDefaultCaptureDevice();

            return snapshot;
        }

        /// <summary>
        /// Both null means unchanged; exactly one null means changed. Devices are compared by GUID,
        /// since two devices may share a description.
        /// </summary>
        private static bool HasDefaultChanged( AudioDeviceInfo previous, AudioDeviceInfo current )
        {
            if( previous == null || current == null )
            {
                return previous != current;
            }
            return previous.DeviceGuid != current.DeviceGuid;
        }

        private void PollForChanges()
        {
            AudioMixerSnapshot snapshot = GetInitialSnapshot();
            bool renderUpdated = HasDefaultChanged( m_currentSnapshot.DefaultRenderDevice, snapshot.DefaultRenderDevice );
            bool captureUpdated = HasDefaultChanged( m_currentSnapshot.DefaultCaptureDevice, snapshot.DefaultCaptureDevice );

            // This must come before the notifications, because OnDefaultDeviceChanged builds its
            // arguments from m_currentSnapshot.
            m_currentSnapshot = snapshot;

            // A default that vanished (now null) is recorded in the snapshot but raises no event.
            if( renderUpdated && snapshot.DefaultRenderDevice != null )
            {
                OnDefaultDeviceChanged( snapshot.DefaultRenderDevice.Flow, snapshot.DefaultRenderDevice.Role, snapshot.DefaultRenderDevice.DeviceID );
            }
            if( captureUpdated && snapshot.DefaultCaptureDevice != null )
            {
                OnDefaultDeviceChanged( snapshot.DefaultCaptureDevice.Flow, snapshot.DefaultCaptureDevice.Role, snapshot.DefaultCaptureDevice.DeviceID );
            }
        }

        public event EventHandler<ClientNotificationArgs> DeviceAdded;

        public event EventHandler<ClientNotificationArgs> DeviceRemoved;

        public event EventHandler<ClientNotificationArgs> DeviceStateChanged;

        public event EventHandler<ClientNotificationArgs> DeviceDefaultChanged;

        public event EventHandler<ClientNotificationPropertyArgs> DevicePropertyChanged;

        public void OnDeviceStateChanged( string deviceId, DeviceState newState )
        {
            throw new NotImplementedException( "CurseDirectSoundClient.OnDeviceStateChanged" );
        }

        public void OnDeviceAdded( string deviceId )
        {
            throw new NotImplementedException( "CurseDirectSoundClient.OnDeviceAdded" );
        }

        public void OnDeviceRemoved( string deviceId )
        {
            throw new NotImplementedException( "CurseDirectSoundClient.OnDeviceRemoved" );
        }

        /// <summary>
        /// Raises DeviceDefaultChanged with the current snapshot's default device for the flow.
        /// </summary>
        public void OnDefaultDeviceChanged( DeviceFlow flow, DeviceRole deviceRole, string defaultDeviceId )
        {
            var handler = DeviceDefaultChanged;
            if( handler != null )
            {
                // The role and ID parameters do not reach listeners.
                handler( this, new ClientNotificationArgs( flow == DeviceFlow.Render ? m_currentSnapshot.DefaultRenderDevice : m_currentSnapshot.DefaultCaptureDevice ) );
            }
        }

        public void OnPropertyValueChanged( string deviceId, PropertyKey propertyKey )
        {
            throw new NotImplementedException( "CurseDirectSoundClient.OnPropertyValueChanged" );
        }

        /// <summary>Playback devices, then capture devices.</summary>
        public IEnumerable<AudioDeviceInfo> GetAllDevices()
        {
            return EnumerateDevices( DeviceFlow.Render ).Concat( EnumerateDevices( DeviceFlow.Capture ) ).ToArray();
        }

        public IEnumerable<AudioDeviceInfo> GetAllCaptureDevices()
        {
            return EnumerateDevices( DeviceFlow.Capture );
        }

        public IEnumerable<AudioDeviceInfo> GetAllRenderDevices()
        {
            return EnumerateDevices( DeviceFlow.Render );
        }

        public IEnumerable<AudioDeviceInfo> GetAllActiveDevices()
        {
            return GetAllDevices().Where( d => d.State == DeviceState.Active ).ToArray();
        }

        public IEnumerable<AudioDeviceInfo> GetActiveRenderDevices()
        {
            return GetAllRenderDevices().Where( d => d.State == DeviceState.Active );
        }

        public IEnumerable<AudioDeviceInfo> GetActiveCaptureDevices()
        {
            return GetAllCaptureDevices().Where( d => d.State == DeviceState.Active );
        }

        /// <summary>The default voice capture device, or null when there is none.</summary>
        public AudioDeviceInfo GetDefaultCaptureDevice()
        {
            return GetDefaultDevice( DeviceFlow.Capture, DirectSoundNativeMethods.DSDEVID_DefaultVoiceCapture );
        }

        /// <summary>The default voice playback device, or null when there is none.</summary>
        public AudioDeviceInfo GetDefaultRenderDevice()
        {
            return GetDefaultDevice( DeviceFlow.Render, DirectSoundNativeMethods.DSDEVID_DefaultVoicePlayback );
        }

        public float GetPeakVolume( AudioDeviceInfo device )
        {
            throw new NotImplementedException();
        }

        public float GetMasterVolume( AudioDeviceInfo deviceId )
        {
            throw new NotImplementedException();
        }

        public void SetMasterVolume( AudioDeviceInfo deviceId, float volume )
        {
            throw new NotImplementedException();
        }

        public void SetMuteState( AudioDeviceInfo deviceInfo, bool mute )
        {
            throw new NotImplementedException();
        }

        public IVolumeController GetDeviceVolumeController( AudioDeviceInfo deviceInfo )
        {
            return null;
        }

        public IVolumeController GetSessionVolumeController( AudioDeviceInfo deviceInfo )
        {
            return null;
        }

        private static AudioDeviceInfo GetDefaultDevice( DeviceFlow flow, Guid defaultId )
        {
            Guid deviceGuid;

            // A failing HRESULT (no device for the role) is reported as null rather than thrown.
            if( DirectSoundNativeMethods.GetDeviceID( ref defaultId, out deviceGuid ) < 0 )
            {
                return null;
            }
            // The description comes only from the enumeration.
            return EnumerateDevices( flow ).FirstOrDefault( d => d.DeviceGuid == deviceGuid );
        }

        private static List<AudioDeviceInfo> EnumerateDevices( DeviceFlow flow )
        {
            List<AudioDeviceInfo> infos = new List<AudioDeviceInfo>();
            LPDSENUMCALLBACKW callback = ( guid, description, module, context ) =>
            {
                // DirectSound lists the primary driver first, with a null GUID. It is not a device
                // of its own but whichever device is the default, so listing it would show that
                // device twice, once without an ID; the defaults come from GetDeviceID instead.
                if( guid != IntPtr.Zero )
                {
                    infos.Add( CreateDeviceInfo( flow, (Guid)Marshal.PtrToStructure( guid, typeof( Guid ) ), description ) );
                }
                return true;
            };
            int result = ( flow == DeviceFlow.Render ? DirectSoundNativeMethods.DirectSoundEnumerateW( callback, IntPtr.Zero ) : DirectSoundNativeMethods.DirectSoundCaptureEnumerateW( callback, IntPtr.Zero ) );

            // The native side holds only a pointer to the delegate, so it must outlive the call.
            GC.KeepAlive( callback );
            Marshal.ThrowExceptionForHR( result );

            return infos;
        }

        private static AudioDeviceInfo CreateDeviceInfo( DeviceFlow flow, Guid deviceGuid, string description )
        {
            AudioDeviceInfo deviceInfo;

            deviceInfo = new AudioDeviceInfo();
            deviceInfo.DeviceID = deviceGuid.ToString();
            deviceInfo.DeviceGuid = deviceGuid;
            deviceInfo.Flow = flow;
            // DirectSound lists only devices that are present and enabled.
            deviceInfo.State = DeviceState.Active;
            deviceInfo.Title = description;
            deviceInfo.EpDeviceTitle = description;
            // Every device gets the Communications role, whatever its flow.
            deviceInfo.Role = DeviceRole.Communications;
            deviceInfo.Kind = ( flow == DeviceFlow.Render ? DeviceKind.Speakers : DeviceKind.Microphone );
            return deviceInfo;
        }

        public void DisposeClient()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Only the timer is stopped, and only on an explicit Dispose. A poll running now does not
        /// start the timer again.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing && m_pollingTimer != null )
            {
                lock( m_pollingTimer )
                {
                    m_disposed = true;
                    m_pollingTimer.Stop();
                }
            }
        }

        ~CurseDirectSoundClient()
        {
            Dispose( false );
        }
    }
}
