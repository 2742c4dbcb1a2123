namespace EvtaZa.CoreAudio.Devices
{
	/// <summary>
	/// The strings read from a device's property store; null where the store has none.
	/// </summary>
	public class CoreDeviceProperties
	{
		/// <summary>PKEY_AudioEndpoint_GUID</summary>
		public string GUID { get; internal set; }

		/// <summary>PKEY_Device_FriendlyName</summary>
		public string FriendlyName { get; internal set; }

		/// <summary>PKEY_DeviceInterface_FriendlyName</summary>
		public string InterfaceFriendlyName { get; internal set; }

		/// <summary>The path of the hardware port the endpoint belongs to.</summary>
		public string PortPath { get; internal set; }
	}
}
