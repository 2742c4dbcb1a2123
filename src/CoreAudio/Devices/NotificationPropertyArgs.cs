namespace EvtaZa.CoreAudio.Devices
{
	using EvtaZa.CoreAudio.Structures;

	/// <summary>
	/// Arguments of a device property change.
	/// </summary>
	public class NotificationPropertyArgs : NotificationArgs
	{
		/// <summary>
		/// Initializes a new instance for the device id and the changed property.
		/// </summary>
		public NotificationPropertyArgs(string id, PropertyKey propertyKey)
			: base(id)
		{
			PropertyKey = propertyKey;
		}

		/// <summary>
		/// The changed property.
		/// </summary>
		public PropertyKey PropertyKey { get; private set; }
	}
}
