namespace EvtaZa.CoreAudio.Interfaces
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.CoreAudio.Structures;

	/// <summary>
	/// Windows Core Audio IMMNotificationClient, implemented by the client to hear of device changes.
	/// </summary>
	[ComImport, Guid("7991EEC9-7E89-4D85-8390-6C703CEC60C0"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMMNotificationClient
	{
		void OnDeviceStateChanged([MarshalAs(UnmanagedType.LPWStr)] string deviceId, uint newState);

		void OnDeviceAdded([MarshalAs(UnmanagedType.LPWStr)] string deviceId);

		void OnDeviceRemoved([MarshalAs(UnmanagedType.LPWStr)] string deviceId);

		void OnDefaultDeviceChanged(EDataFlow flow, ERole role, [MarshalAs(UnmanagedType.LPWStr)] string defaultDeviceId);

		void OnPropertyValueChanged([MarshalAs(UnmanagedType.LPWStr)] string deviceId, PropertyKey key);
	}
}
