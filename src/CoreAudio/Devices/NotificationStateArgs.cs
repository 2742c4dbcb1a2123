namespace EvtaZa.CoreAudio.Devices
{
	/// <summary>
	/// Arguments of a device state change.
	/// </summary>
	public class NotificationStateArgs : NotificationArgs
	{
		/// <summary>
		/// Initializes a new instance for the device id and its new DEVICE_STATE_* value.
		/// </summary>
		public NotificationStateArgs(string id, uint deviceState)
			: base(id)
		{
			DeviceState = deviceState;
		}

		/// <summary>
		/// The new DEVICE_STATE_* value.
		/// </summary>
		public uint DeviceState { get; private set; }
	}
}
