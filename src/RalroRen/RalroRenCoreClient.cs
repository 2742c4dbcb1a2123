using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.CoreAudio;
using EvtaZa.CoreAudio.Devices;
using EvtaZa.CoreAudio.Interfaces;
using EvtaZa.Interop;
using EvtaZa.RalroRen.Helpers;
using EvtaZa.RalroRen.Interfaces;
using EvtaZa.RalroRen.Structures;
using Curse.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace EvtaZa.RalroRen
{
	/// <summary>
	/// Manages the core devices and fowards common requests.
	/// </summary>
    public class RalroRenCoreClient : ICurseDeviceClient, IDisposable
    {
		/// <summary>
		/// Logging
		/// </summary>
		private static readonly LogCategory _Log = new LogCategory("RalroRenCoreClient");

		/// <summary>
		/// The device client.
		/// </summary>
        private CoreDeviceClient _deviceClient;

		/// <summary>
		/// Occurs when an device is added.
		/// </summary>
		public event EventHandler<ClientNotificationArgs> DeviceAdded;

		/// <summary>
		/// Occurs when an device is removed.
		/// </summary>
		public event EventHandler<ClientNotificationArgs> DeviceRemoved;

		/// <summary>
		/// Occurs when an device state has changed.
		/// </summary>
		public event EventHandler<ClientNotificationArgs> DeviceStateChanged;

		/// <summary>
		/// Occurs when an default device has changed.
		/// </summary>
		public event EventHandler<ClientNotificationArgs> DeviceDefaultChanged;

		/// <summary>
		/// Occurs when an device property has changed.
		/// </summary>
		public event EventHandler<ClientNotificationPropertyArgs> DevicePropertyChanged;

		/// <summary>
        /// Creates a new instance of the RalroRenCoreClient.
        /// </summary>
        public RalroRenCoreClient()
        {

        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // The inner client is initialized before the handlers are attached. Every other member
            // dereferences _deviceClient, so Initialize must run before any of them.
            _deviceClient = new CoreDeviceClient();
            _deviceClient.Initialize();

            _deviceClient.CoreDeviceAdded += _deviceClient_DeviceAdded;
            _deviceClient.CoreDeviceRemoved += _deviceClient_DeviceRemoved;
            _deviceClient.CoreDeviceStateChanged += _deviceClient_DeviceStateChanged;
            _deviceClient.CoreDeviceDefaultChanged += _deviceClient_DeviceDefaultChanged;
            _deviceClient.CoreDevicePropertyChanged += _deviceClient_DevicePropertyChanged;
        }
		
		/// <summary>
		/// Gets the client notification event arguments.
		/// </summary>
		/// <param name="deviceId">The device id.</param>
		/// <param name="role">If set, The eRole this device is.</param>
		/// <param name="flow">If set, The eDataFlow this device has.</param>
		/// <param name="state">If set, The eDeviceState this device has.</param>
		/// <param name="tryUseDefault">If set and an exception is thrown when attempting to create the device info, the exception is ignored returns default event args.</param>
		/// <returns></returns>
        private ClientNotificationArgs CreateNotificationEventArgs(string deviceId, DeviceRole? role = null, DeviceFlow? flow = null, DeviceState? state = null, bool tryUseDefault = false)
		{
			IMMDevice device;
			try
			{
				device = _deviceClient.GetDevice(deviceId);
				if (device == null)
				{
					// The exception thrown below is caught by this method's own catch. A null
					// device without tryUseDefault therefore ends as logged, empty args, and
					// nothing propagates to the caller.
					if (tryUseDefault == false)
					{
						throw new Exception("Device is null.");
					}
					//Create a fake device
					var fakeDevice = new AudioDeviceInfo();
					fakeDevice.DeviceGuid = GetGuidFromDeviceId(deviceId);
					fakeDevice.DeviceID = deviceId;

					// Unset values fall back to Communications, All and Unknown, so handlers
					// cannot tell a given value from a defaulted one.
					fakeDevice.Role = role == null ? DeviceRole.Communications : role.Value;
					fakeDevice.Flow = flow == null ? DeviceFlow.All : flow.Value;
					fakeDevice.State = state == null ? DeviceState.Unknown : state.Value;
					
					return new ClientNotificationArgs(fakeDevice);
				}
			}
			catch(Exception ex)
			{
                //This can occur on OSX.
                _Log.Error(ex, "CreateNotificationEventArgs: Failed to get IMMDevice from ID.", new { DEVICE_ID = deviceId });
				// Every failure path returns empty args instead of throwing. Event handlers must
				// tolerate args that carry no device info.
				return new ClientNotificationArgs();
			}

			AudioDeviceInfo deviceInfo = null;
			try
			{
				// CreateDeviceInfo throws on a failing HRESULT from the device. This second try
				// keeps that failure from escaping into the notification callback.
				deviceInfo = CreateDeviceInfo(device, role, flow, state);
			}
			catch (Exception ex)
			{
                //This can occur on OSX.
                _Log.Error(ex, "CreateNotificationEventArgs: Failed to create device info from IMMDevice.", new { DEVICE_ID = deviceId });
				return new ClientNotificationArgs();
            }

			return new ClientNotificationArgs(deviceInfo);
		}

		/// <summary>
		/// Gets the client notification property event arguments.
		/// </summary>
		/// <param name="deviceId">The device id.</param>
		/// <param name="propertyKey">The property key.</param>
		/// <returns></returns>
		private ClientNotificationPropertyArgs CreateNotificationPropertyEventArgs(string deviceId, PropertyKey propertyKey)
		{
			IMMDevice device;
			try
			{
				device = _deviceClient.GetDevice(deviceId);
				// Unlike device notifications, property changes have no fallback device. An
				// unresolved id always produces empty args.
				if (device == null)
				{
					throw new Exception("Device is null.");
				}
			}
			catch (Exception ex)
			{
                //This can occur on OSX.
                _Log.Error(ex, "CreateNotificationPropertyEventArgs: Failed to get IMMDevice from ID.", new { DEVICE_ID = deviceId });
				return new ClientNotificationPropertyArgs();
			}

			AudioDeviceInfo deviceInfo = null;
			try
			{
				deviceInfo = CreateDeviceInfo(device);
			}
			catch (Exception ex)
			{
                //This can occur on OSX.
                _Log.Error(ex, "CreateNotificationPropertyEventArgs: Failed to create device info from IMMDevice.", new { DEVICE_ID = deviceId });
				return new ClientNotificationPropertyArgs();
			}

			return new ClientNotificationPropertyArgs(deviceInfo, propertyKey);
		}

		/// <summary>
		/// Called when a device state has changed.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		/// <param name="newState">The new state.</param>
		public void OnDeviceStateChanged(string deviceId, DeviceState newState)
		{
			// The delegate is copied first so an unsubscribe between the null check and the call
			// cannot cause a null invocation. The args, with their device lookups, are only built
			// when a handler exists.
			var handler = DeviceStateChanged;
			if (handler != null) handler(this, CreateNotificationEventArgs(deviceId, state: newState));
		}

		/// <summary>
		/// Called when a device has been added.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		public void OnDeviceAdded(string deviceId)
		{
			var handler = DeviceAdded;
			if (handler != null) handler(this, CreateNotificationEventArgs(deviceId));
		}

		/// <summary>
		/// Called when a device has been removed.
		/// </summary>
		/// <param name="deviceId">The device identifier.</param>
		public void OnDeviceRemoved(string deviceId)
		{
			var handler = DeviceRemoved;
			if (handler != null) handler(this, CreateNotificationEventArgs(deviceId, tryUseDefault: true));
		}
		
		/// <summary>
		/// Called when the default device has changed.
		/// </summary>
		/// <param name="flow">The eDataFlow of the device.</param>
		/// <param name="role">The eRole of the device.</param>
		/// <param name="deviceId">The device identifier.</param>
		public void OnDefaultDeviceChanged(DeviceFlow flow, DeviceRole role, string deviceId)
		{
			var handler = DeviceDefaultChanged;
			if (handler != null) handler(this, CreateNotificationEventArgs(deviceId, role: role, flow: flow));
		}

        /// <summary>
        /// Called when a device property has changed.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="propertyKey">The property key.</param>
        public void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey)
        {
            var handler = DevicePropertyChanged;
            if (handler != null) handler(this, CreateNotificationPropertyEventArgs(deviceId, propertyKey));
        }

        /// <summary>
        /// Gets all devices on the system.
        /// </summary>
        /// <returns>An IEnumerable<AudioDeviceInfo> representing the audio devices available on the system.</returns>
        public IEnumerable<AudioDeviceInfo> GetAllDevices()
        {
            int count;
            // No flow is given for the eAll query, so each device's flow is read from the device
            // itself.
            return CreateDeviceInfos(_deviceClient.GetDevices(EDataFlow.eAll, Constants.DEVICE_STATE_ALL, out count), count);
        }

        /// <summary>
        /// Gets all capture devices available on the system.
        /// </summary>
        /// <returns>An IEnumerable<AudioDeviceInfo> representing the audio devices available on the system.</returns>
        public IEnumerable<AudioDeviceInfo> GetAllCaptureDevices()
        {
            int count;
            return CreateDeviceInfos(_deviceClient.GetDevices(EDataFlow.eCapture, Constants.DEVICE_STATE_ALL, out count), count, flow: DeviceFlow.Capture);
        }

        /// <summary>
        /// Gets all render devices available on the system.
        /// </summary>
        /// <returns>An IEnumerable<AudioDeviceInfo> representing the audio devices available on the system.</returns>
        public IEnumerable<AudioDeviceInfo> GetAllRenderDevices()
        {
            int count;
            return CreateDeviceInfos(_deviceClient.GetDevices(EDataFlow.eRender, Constants.DEVICE_STATE_ALL, out count), count, flow: DeviceFlow.Render);
        }

        /// <summary>
        /// Gets all active devices on the system.
        /// </summary>
        /// <returns>An IEnumerable<AudioDeviceInfo> representing the audio devices available on the system.</returns>
        public IEnumerable<AudioDeviceInfo> GetAllActiveDevices()
        {
            int count;
            // Only active devices are requested, so Active is stamped instead of queried per
            // device.
            return CreateDeviceInfos(_deviceClient.GetDevices(EDataFlow.eAll, Constants.DEVICE_STATE_ACTIVE, out count), count, state: DeviceState.Active);
        }


        /// <summary>
        /// Gets all active render devices available on the system.
        /// </summary>
        /// <returns>An IEnumerable<AudioDeviceInfo> representing the audio devices available on the system.</returns>
        public IEnumerable<AudioDeviceInfo> GetActiveRenderDevices()
        {
			
            int count;
            return CreateDeviceInfos(_deviceClient.GetDevices(EDataFlow.eRender, Constants.DEVICE_STATE_ACTIVE, out count), count, flow: DeviceFlow.Render, state: DeviceState.Active);
        }

        /// <summary>
        /// Gets all active capture devices available on the system.
        /// </summary>
        /// <returns>An IEnumerable<AudioDeviceInfo> representing the audio devices available on the system.</returns>
        public IEnumerable<AudioDeviceInfo> GetActiveCaptureDevices()
        {
            int count;
            return CreateDeviceInfos(_deviceClient.GetDevices(EDataFlow.eCapture, Constants.DEVICE_STATE_ACTIVE, out count), count, flow: DeviceFlow.Capture, state: DeviceState.Active);
        }

        /// <summary>
        /// Gets the default capture device.
        /// </summary>
        /// <returns></returns>
        public AudioDeviceInfo GetDefaultCaptureDevice()
        {
            // The communications role is queried, which matches the Communications role stamped
            // onto the info.
            var device = _deviceClient.GetDefaultDevice(EDataFlow.eCapture, ERole.eCommunications);
            return device == null ? null : CreateDeviceInfo(device, DeviceRole.Communications, DeviceFlow.Capture);
        }

        /// <summary>
        /// Gets the default render device.
        /// </summary>
        /// <returns></returns>
        public AudioDeviceInfo GetDefaultRenderDevice()
        {
            var device = _deviceClient.GetDefaultDevice(EDataFlow.eRender, ERole.eCommunications);
            return device == null ? null : CreateDeviceInfo(device, DeviceRole.Communications, DeviceFlow.Render);
        }

        /// <summary>
        /// Gets the peak volume of the audio device.
        /// </summary>
        /// <param name="deviceInfo">The device to retrieve the peak volume of.</param>
        /// <returns></returns>
        public float GetPeakVolume(AudioDeviceInfo deviceInfo)
        {
            var device = _deviceClient.GetDevice(deviceInfo.DeviceID);
            var meter = _deviceClient.GetAudioMeterInformation(device);
            float peakVal;
            meter.GetPeakValue(out peakVal);
            return peakVal;
        }

        /// <summary>
        /// Gets the master volume of the audio device.
        /// </summary>
        /// <param name="deviceInfo">The device to retrieve the master volume of.</param>
        /// <returns></returns>
        public float GetMasterVolume(AudioDeviceInfo deviceInfo)
        {
            var device = _deviceClient.GetDevice(deviceInfo.DeviceID);
            var endpoint = _deviceClient.GetAudioEndpointVolume(device);
            float volumeLevel;
            // ThrowExceptionForHR turns a failing HRESULT into an exception and does nothing on
            // success. The scalar level lies in the 0.0 to 1.0 range.
            Marshal.ThrowExceptionForHR(endpoint.GetMasterVolumeLevelScalar(out volumeLevel));
            return volumeLevel;
        }

        /// <summary>
        /// Sets the master volume of the audio device.
        /// </summary>
        /// <param name="deviceInfo">The device to set the master volume of.</param>
        /// <param name="level">The level.</param>
        public void SetMasterVolume(AudioDeviceInfo deviceInfo, float level)
        {
            var device = _deviceClient.GetDevice(deviceInfo.DeviceID);
            var endpoint = _deviceClient.GetAudioEndpointVolume(device);
            // A level outside 0.0 to 1.0 is rejected by the endpoint and surfaces here as an
            // exception. Guid.Empty as the event context means the volume notification raised by
            // this change carries no context identifying this caller.
            Marshal.ThrowExceptionForHR(endpoint.SetMasterVolumeLevelScalar(level, Guid.Empty));
        }

        /// <summary>
        /// Sets the mute state of the audio device.
        /// </summary>
        /// <param name="deviceInfo">The device to set the mute state of.</param>
        /// <param name="mute">If set to <c>true</c> [mute].</param>
        public void SetMuteState(AudioDeviceInfo deviceInfo, bool mute)
        {
            var device = _deviceClient.GetDevice(deviceInfo.DeviceID);
            var endpoint = _deviceClient.GetAudioEndpointVolume(device);
            // The mute change takes the same empty event context as the volume setter.
            Marshal.ThrowExceptionForHR(endpoint.SetMute(mute, Guid.Empty));
        }

        /// <summary>
        /// Gets the device volume controller.
        /// </summary>
        /// <param name="deviceInfo">The device.</param>
        /// <returns>An IVolumeController representing the volume management for the device.</returns>
        public IVolumeController GetDeviceVolumeController(AudioDeviceInfo deviceInfo)
        {
            // Each call builds its own CoreDevice, so controllers never share one. The controller
            // is handed the device it was built from.
            CoreDevice device = new CoreDevice();
            device.Initialize(deviceInfo.DeviceID);

            var endpointVolume = new EndpointVolumeController(device.AudioEndpointVolume, true);
            return new OwnedVolumeController(device, endpointVolume);
        }

        /// <summary>
        /// Gets the session volume controller associated with the specified audio device.
        /// </summary>
        /// <param name="deviceInfo">The device.</param>
        /// <returns>An IVolumeController representing the volume management for the device.</returns>
        public IVolumeController GetSessionVolumeController(AudioDeviceInfo deviceInfo)
        {
            CoreDevice device = new CoreDevice();
            device.Initialize(deviceInfo.DeviceID);

            //session volume
            var audioVolume = new SessionVolumeController(device.SessionManager.GetSimpleAudioVolume(Guid.Empty, 0), true);
            return new OwnedVolumeController(device, audioVolume);
        }

        /// <summary>
        /// Handles a new device property being added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CoreAudio.Devices.NotificationPropertyArgs"/> instance containing the event data.</param>
        private void _deviceClient_DevicePropertyChanged(object sender, CoreAudio.Devices.NotificationPropertyArgs e)
        {
            // The Core Audio key is converted into this layer's PropertyKey from its format id and
            // property id.
            this.OnPropertyValueChanged(e.DeviceID, new PropertyKey(e.PropertyKey.fmtid, e.PropertyKey.pid));
        }

        /// <summary>
        /// Handles a device default property changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CoreAudio.Devices.NotificationDefaultArgs"/> instance containing the event data.</param>
        private void _deviceClient_DeviceDefaultChanged(object sender, CoreAudio.Devices.NotificationDefaultArgs e)
        {
            // These casts keep the numeric value unchanged. They depend on the two enums sharing
            // values, and an unmatched value passes through as an undefined member rather than
            // failing.
            this.OnDefaultDeviceChanged((DeviceFlow)e.DataFlow, (DeviceRole)e.DeviceRole, e.DeviceID);
        }

        /// <summary>
        /// Handles a device state changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CoreAudio.Devices.NotificationStateArgs"/> instance containing the event data.</param>
        private void _deviceClient_DeviceStateChanged(object sender, CoreAudio.Devices.NotificationStateArgs e)
        {
            this.OnDeviceStateChanged(e.DeviceID, (DeviceState)e.DeviceState);
        }

        /// <summary>
        /// Handles a device removed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CoreAudio.Devices.NotificationArgs"/> instance containing the event data.</param>
        private void _deviceClient_DeviceRemoved(object sender, CoreAudio.Devices.NotificationArgs e)
        {
            this.OnDeviceRemoved(e.DeviceID);
        }

        /// <summary>
        /// Handles a device added event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CoreAudio.Devices.NotificationArgs"/> instance containing the event data.</param>
        private void _deviceClient_DeviceAdded(object sender, CoreAudio.Devices.NotificationArgs e)
        {
            this.OnDeviceAdded(e.DeviceID);
        }

        /// <summary>
        /// Creates a device info object from the specifed IMMDevice instance.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="role">If set, The eRole associated with the device.</param>
        /// <param name="flow">If set, The eDataFlow associated with the device.</param>
        /// <param name="state">If set, The eDeviceState associated with the device.</param>
        /// <returns>An AudioDeviceInfo representing the device.</returns>
        public static AudioDeviceInfo CreateDeviceInfo(IMMDevice device, DeviceRole? role = null, DeviceFlow? flow = null, DeviceState? state = null)
        {
            var info = new AudioDeviceInfo();
            var storage = CoreDeviceClient.GetPropertyStore(device);

            string deviceId;
            Marshal.ThrowExceptionForHR(device.GetId(out deviceId));
           
            // The device's property store GUID is preferred. Parsing the id is used only when the
            // store has none.
            info.DeviceGuid = storage.GUID != null ? new Guid(storage.GUID) : GetGuidFromDeviceId(deviceId);
            info.DeviceID = deviceId;
            // An explicit flow or state from the caller is stamped as is, without querying the
            // device. The caller must pass values that match the enumeration filter used.
            info.Flow = flow == null ? (DeviceFlow)CoreDeviceClient.GetDeviceFlow(device) : flow.Value;
            info.State = state == null ? (DeviceState)CoreDeviceClient.GetDeviceState(device) : state.Value;
            info.Title = storage.FriendlyName;
            info.EpDeviceTitle = storage.InterfaceFriendlyName;
            // Only the first space-separated word of the friendly name is matched,
            // case-sensitively, against DeviceKind names. For example, "Headset Microphone" is
            // tried as "Headset". Enum.TryParse also accepts numeric text, so a name starting with
            // "3" becomes the value 3 even if no member has it.
            info.Kind = GetDeviceKindFromTitle(storage.FriendlyName);
            info.Role = role == null ? DeviceRole.Communications : role.Value; //we assume its communications for now since it doesnt seem consistant for render devices.
            info.Fingerprint = storage.PortPath;
            info.Format = string.Empty;

            return info;
        }

		/// <summary>
		/// Gets a guid from the device id.
		/// </summary>
		/// <param name="deviceId"></param>
		/// <returns></returns>
        private static Guid GetGuidFromDeviceId(string deviceId)
		{
			// A braced GUID string is 38 characters long, so only the id's last 38 characters are
			// parsed. An id of 38 characters or fewer is parsed whole. Any id that does not parse
			// yields Guid.Empty rather than an exception, but a null id throws here.
			var guidString = deviceId.Length > 38 ? deviceId.Substring(deviceId.Length - 38) : deviceId;

			Guid guid;
			return Guid.TryParse(guidString, out guid) ? guid : Guid.Empty;
		}
		
		/// <summary>
		/// Creates a collection of device infos from a collection of IMMDevices.
		/// </summary>
		/// <param name="devices">The devices to create from.</param>
		/// <param name="count">The total number of devices.</param>
		/// <param name="role">If set, The eRole each device has.</param>
		/// <param name="flow">If set, The eDataFlow each device has.</param>
		/// <param name="state">If set, The eDeviceState each device has.</param>
		/// <returns>An collection of device infos.</returns>
		public static IEnumerable<AudioDeviceInfo> CreateDeviceInfos(IEnumerable<IMMDevice> devices, int count, DeviceRole? role = null, DeviceFlow? flow = null, DeviceState? state = null)
		{
			// The count only sizes the list. A device that fails conversion is logged and skipped,
			// so the result can be shorter than count. A negative count throws.
			var deviceInfos = new List<AudioDeviceInfo>(count);
			foreach (var device in devices)
			{
				try
				{
					var audioInfo = CreateDeviceInfo(device, role, flow, state);
					deviceInfos.Add(audioInfo);
				}
				catch (Exception ex)
				{
                    //Should not occur
                    _Log.Error(ex, "Failed to create device info from IMMDevice.", null);
				}
			}

			return deviceInfos;
		}

		/// <summary>
		/// Returns a device kind from the string (title of device).
		/// </summary>
		/// <param name="title">The device title.</param>
		/// <returns>A DeviceKind corresponding to the device type.</returns>
		private static DeviceKind GetDeviceKindFromTitle(string title)
		{
			DeviceKind kind;
			// A null or empty title gives no words and ends as DeviceKind.Unknown.
			var splitStrings = !string.IsNullOrEmpty(title) ? title.Split(' ') : new string[0];
			title = splitStrings.Length <= 0 ? string.Empty : splitStrings[0];

			return Enum.TryParse(title, out kind) ? kind : DeviceKind.Unknown;
		}

		/// <summary>
		/// Disposes the client.
		/// </summary>
		public void DisposeClient()
		{
			Dispose();
		}

        /// <summary>
        /// Releases all resources used by this instance
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Managed cleanup has already run, so the finalizer's Dispose(false) call is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all resources used by this instance
        /// </summary>
        /// <param name="disposing">true, if unmanaged resources should be released; otherwise, false.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The inner client and its events are only touched when disposing. The finalizer path
            // leaves them alone, since they may already be finalized.
            if (disposing)
            {
                // This check makes Dispose before Initialize a no-op.
                if (_deviceClient != null)
                {
                    _deviceClient.CoreDeviceAdded -= _deviceClient_DeviceAdded;
                    _deviceClient.CoreDeviceRemoved -= _deviceClient_DeviceRemoved;
                    _deviceClient.CoreDeviceStateChanged -= _deviceClient_DeviceStateChanged;
                    _deviceClient.CoreDeviceDefaultChanged -= _deviceClient_DeviceDefaultChanged;

                    _deviceClient.CoreDevicePropertyChanged -= _deviceClient_DevicePropertyChanged;

                    _deviceClient.Dispose();
                }
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="RalroRenCoreClient"/> class.
        /// </summary>
        ~RalroRenCoreClient()
        {
            Dispose(false);
        }
    }
}
