using System;
using EvtaZa.Common;

namespace EvtaZa.RalroRen.Structures
{
	/// <summary>
	/// Arguments of a device notification; DeviceInfo is null when the device could not be read.
	/// </summary>
	public class ClientNotificationArgs : EventArgs
	{
		public ClientNotificationArgs()
		{
		}

		public ClientNotificationArgs(AudioDeviceInfo deviceInfo)
		{
			DeviceInfo = deviceInfo;
		}

		/// <summary>The device the notification is about.</summary>
		public AudioDeviceInfo DeviceInfo { get; private set; }
	}
}
