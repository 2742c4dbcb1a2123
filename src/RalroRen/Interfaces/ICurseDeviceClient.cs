/*
 * Declares the device client contract: five notification events and five matching On methods, each
 * taking a device id plus the new state, the flow and role, or a PropertyKey. It also covers
 * device listings split by flow and by active state, the default device per flow, and per-device
 * peak, master volume and mute control. Only property changes carry a PropertyKey, through
 * ClientNotificationPropertyArgs.
 */
using System;
using System.Collections.Generic;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.RalroRen.Structures;

namespace EvtaZa.RalroRen.Interfaces
{
	/// <summary>
	/// A device client: lists devices and defaults, controls volume and raises device notifications.
	/// </summary>
	public interface ICurseDeviceClient
	{
		event EventHandler<ClientNotificationArgs> DeviceAdded;
		event EventHandler<ClientNotificationArgs> DeviceRemoved;
		event EventHandler<ClientNotificationArgs> DeviceStateChanged;
		event EventHandler<ClientNotificationArgs> DeviceDefaultChanged;
		event EventHandler<ClientNotificationPropertyArgs> DevicePropertyChanged;

		void Initialize();
		void OnDeviceStateChanged(string deviceId, DeviceState newState);
		void OnDeviceAdded(string deviceId);
		void OnDeviceRemoved(string deviceId);
		void OnDefaultDeviceChanged(DeviceFlow flow, DeviceRole role, string deviceId);
		void OnPropertyValueChanged(string deviceId, PropertyKey propertyKey);

		IEnumerable<AudioDeviceInfo> GetAllDevices();
		IEnumerable<AudioDeviceInfo> GetAllCaptureDevices();
		IEnumerable<AudioDeviceInfo> GetAllRenderDevices();
		IEnumerable<AudioDeviceInfo> GetAllActiveDevices();
		IEnumerable<AudioDeviceInfo> GetActiveRenderDevices();
		IEnumerable<AudioDeviceInfo> GetActiveCaptureDevices();
		AudioDeviceInfo GetDefaultCaptureDevice();
		AudioDeviceInfo GetDefaultRenderDevice();

		float GetPeakVolume(AudioDeviceInfo deviceInfo);
		float GetMasterVolume(AudioDeviceInfo deviceInfo);
		void SetMasterVolume(AudioDeviceInfo deviceInfo, float level);
		void SetMuteState(AudioDeviceInfo deviceInfo, bool mute);
		/// <summary>
		/// Volume comes two ways: a controller for the device endpoint itself and a separate one
		/// for its session, both as IVolumeController.
		/// </summary>
		IVolumeController GetDeviceVolumeController(AudioDeviceInfo deviceInfo);
		IVolumeController GetSessionVolumeController(AudioDeviceInfo deviceInfo);

		void DisposeClient();
	}
}
