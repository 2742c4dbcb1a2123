/*
 * Presents wave mixer devices as AudioDeviceInfo records. With a positive polling interval, it
 * also detects changes of the default device. Initialize creates the mixer client. Polling takes a
 * baseline snapshot, then a one-shot timer rebuilds the snapshot on each tick and compares its
 * defaults with the previous ones. DeviceDefaultChanged is raised for each flow whose default
 * moved. The timer restarts itself after every poll unless Dispose has set the disposed flag under
 * the timer lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using EvtaZa.AudioMixer;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.RalroRen.Interfaces;
using EvtaZa.RalroRen.Structures;
using System.Globalization;

namespace EvtaZa.RalroRen
{
    /// <summary>
    /// Implements the ralroren device client using Windows audio mixer devices
    /// </summary>
    public class RalroRenMixerClient : IDordeNorClient, IDisposable
    {
        /// <summary>
        /// This timer drives polling and is also the lock object shared by the Elapsed handler and
        /// Dispose. It stays null when Initialize gets no positive interval.
        /// </summary>
        private Timer m_pollingTimer;
        private AudioMixerClient m_mixer;
        /// <summary>
        /// PollForChanges compares against this snapshot and then replaces it.
        /// OnDefaultDeviceChanged reads its defaults to build the event argument.
        /// </summary>
        private AudioMixerSnapshot m_currentSnapshot;
        private bool m_disposed;

        public RalroRenMixerClient()
        {
        }

        public void Initialize()
        {
            // With an interval of zero, no timer is created and no default-change events come from
            // polling.
            Initialize( 0 );
        }

        public void Initialize( int pollingInterval )
        {
            // The mixer must exist before any Get* method runs, because they all call it.
            m_mixer = new AudioMixerClient();
            m_mixer.Initialize();

            if( pollingInterval > 0 )
            {
                // The baseline is taken before the timer starts, so the first poll has a previous
                // snapshot to compare against.
                m_currentSnapshot = GetInitialSnapshot();

                m_pollingTimer = new Timer( pollingInterval );
                // Without AutoReset the ticks cannot overlap. The handler restarts the timer after
                // each poll, so the interval is the gap from the end of one poll to the start of
                // the next. For example, the factory's 3000 means a poll, then a 3 s wait, then
                // the next poll.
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
        /// Devices are compared by name only: the previous EpDeviceTitle against the current Title.
        /// CreateDeviceInfo fills both from DeviceName, so the same device compares equal. If only
        /// one side is null, that counts as a change; if both are null, it does not.
        /// </summary>
        private static bool HasDefaultChanged( AudioDeviceInfo previous, AudioDeviceInfo current )
        {
            if( previous == null || current == null )
            {
                return previous != current;
            }
            return previous.EpDeviceTitle != current.Title;
        }

        private void PollForChanges()
        {
            AudioMixerSnapshot snapshot = GetInitialSnapshot();
            // Both comparisons are made against the old snapshot, before it is replaced.
            bool renderUpdated = HasDefaultChanged( m_currentSnapshot.DefaultRenderDevice, snapshot.DefaultRenderDevice );
            bool captureUpdated = HasDefaultChanged( m_currentSnapshot.DefaultCaptureDevice, snapshot.DefaultCaptureDevice );

            // This must be assigned before the OnDefaultDeviceChanged calls, because that method
            // reads the new defaults from m_currentSnapshot, not from its arguments.
            m_currentSnapshot = snapshot;

            // A default that vanished (now null) counts as changed but raises no event.
            if( renderUpdated && snapshot.DefaultRenderDevice != null )
            {
                // OnDefaultDeviceChanged uses only the flow to pick the device; role and ID are
                // passed but not read there.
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
            throw new NotImplementedException( "RalroRenMixerClient.OnDeviceStateChanged" );
        }

        public void OnDeviceAdded( string deviceId )
        {
            throw new NotImplementedException( "RalroRenMixerClient.OnDeviceAdded" );
        }

        public void OnDeviceRemoved( string deviceId )
        {
            throw new NotImplementedException( "RalroRenMixerClient.OnDeviceRemoved" );
        }

        public void OnDefaultDeviceChanged( DeviceFlow flow, DeviceRole deviceRole, string defaultDeviceId )
        {
            // The handler is copied to a local, so an unsubscribe between the check and the call
            // cannot leave it null.
            var handler = DeviceDefaultChanged;
            if( handler != null )
            {
                // The argument is the snapshot's default for the flow; any flow other than Render
                // yields the capture default.
                handler( this, new ClientNotificationArgs( flow == DeviceFlow.Render ? m_currentSnapshot.DefaultRenderDevice : m_currentSnapshot.DefaultCaptureDevice ) );
            }
        }

        public void OnPropertyValueChanged( string deviceId, PropertyKey propertyKey )
        {
            throw new NotImplementedException( "RalroRenMixerClient.OnPropertyValueChanged" );
        }

        public IEnumerable<AudioDeviceInfo> GetAllDevices()
        {
            int count;
            // The count is only used to pre-size the result list.
            IEnumerable<AudioMixerDevice> devices = m_mixer.GetAllDevices( out count );

            return CreateDeviceInfos( devices, count );
        }
        
        public IEnumerable<AudioDeviceInfo> GetAllCaptureDevices()
        {
            int count;
            IEnumerable<AudioMixerDevice> devices = m_mixer.GetAllDevices( out count );

            // The count is still the total of all devices, so the filtered list's capacity may
            // exceed its length.
            return CreateDeviceInfos( devices.Where( d => d.Flow == DeviceFlow.Capture ).ToArray(), count );
        }

        public IEnumerable<AudioDeviceInfo> GetAllRenderDevices()
        {
            int count;
            IEnumerable<AudioMixerDevice> devices = m_mixer.GetAllDevices( out count );

            return CreateDeviceInfos( devices.Where( d => d.Flow == DeviceFlow.Render ).ToArray(), count );
        }

        public IEnumerable<AudioDeviceInfo> GetAllActiveDevices()
        {
            // This result is materialized, whereas GetActiveRenderDevices and
            // GetActiveCaptureDevices return deferred filters that run again on each enumeration.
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
        
        public AudioDeviceInfo GetDefaultCaptureDevice()
        {
            // Index 0 is taken as the default device. A result of -1 yields null; any other id is
            // wrapped as a capture device.
            int id = AudioMixerDevice.GetWaveInId( 0 );
            return ( id == -1 ? null : CreateDeviceInfo( new AudioMixerDevice( DeviceFlow.Capture, id ) ) );
        }

        public AudioDeviceInfo GetDefaultRenderDevice()
        {
            int id = AudioMixerDevice.GetWaveOutId( 0 );
            return ( id == -1 ? null : CreateDeviceInfo( new AudioMixerDevice( DeviceFlow.Render, id ) ) );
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

        public static AudioDeviceInfo CreateDeviceInfo( AudioMixerDevice device )
        {
            AudioDeviceInfo deviceInfo;
            // The numeric id is formatted with the invariant culture, so the DeviceID text does
            // not depend on the thread's culture.
            string deviceId = device.DeviceId.ToString( CultureInfo.InvariantCulture );

            deviceInfo = new AudioDeviceInfo();
            deviceInfo.DeviceID = deviceId;
            deviceInfo.Flow = device.Flow;
            // A line with at least one connection is Active; with cConnections of 0, it is
            // Unplugged.
            deviceInfo.State = ( device.LineInfo.MixerLine.cConnections > 0 ? DeviceState.Active : DeviceState.Unplugged );
            deviceInfo.Title = device.DeviceName;
            deviceInfo.EpDeviceTitle = device.DeviceName;
            // Every device gets the same role, whatever its flow.
            deviceInfo.Role = DeviceRole.Communications;
            // A DestinationSpeakers line maps to Speakers, a DestinationWaveIn line to Microphone,
            // and anything else to Unknown.
            deviceInfo.Kind = ( device.LineInfo.MixerLine.dwComponentType == AudioMixerLineComponentType.DestinationSpeakers ? DeviceKind.Speakers : device.LineInfo.MixerLine.dwComponentType == AudioMixerLineComponentType.DestinationWaveIn ? DeviceKind.Microphone : DeviceKind.Unknown );
            return deviceInfo;
        }

        public static IEnumerable<AudioDeviceInfo> CreateDeviceInfos( IEnumerable<AudioMixerDevice> devices, int count )
        {
            // The count only sets the capacity; the list holds as many items as the sequence
            // yields. A negative count makes the List constructor throw.
            List<AudioDeviceInfo> infos = new List<AudioDeviceInfo>( count );

            infos.AddRange( devices.Select( CreateDeviceInfo ) );

            return infos;
        }

        public void DisposeClient()
        {
            // This is the same as calling Dispose.
            Dispose();
        }

        public void Dispose()
        {
            Dispose( true );
            // The finalizer is suppressed because Dispose(false) has nothing more to release.
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Only the timer is stopped, and only on an explicit Dispose; the finalizer path does
        /// nothing here. A poll running now does not start the timer again.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( m_pollingTimer != null )
                {
                    // Setting the flag and stopping under the same lock as the Elapsed handler
                    // means a poll in progress sees the flag before it can restart the timer.
                    lock( m_pollingTimer )
                    {
                        m_disposed = true;
                        m_pollingTimer.Stop();
                    }
                }
            }
        }

        ~RalroRenMixerClient()
        {
            Dispose( false );
        }
    }
}
