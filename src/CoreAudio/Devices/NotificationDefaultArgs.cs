namespace EvtaZa.CoreAudio.Devices
{
	using EvtaZa.CoreAudio.Interfaces;

	/// <summary>
	/// Arguments of a default device change.
	/// </summary>
	public class NotificationDefaultArgs : NotificationArgs
	{
		/// <summary>
		/// Initializes a new instance for the new default device of the flow and role.
		/// </summary>
		public NotificationDefaultArgs(string id, EDataFlow dataFlow, ERole deviceRole)
			: base(id)
		{
			DataFlow = dataFlow;
			DeviceRole = deviceRole;
		}

		/// <summary>
		/// The flow whose default changed.
		/// </summary>
		public EDataFlow DataFlow { get; private set; }

		/// <summary>
		/// The role whose default changed.
		/// </summary>
		public ERole DeviceRole { get; private set; }
	}
}
