namespace EvtaZa.AudioMixer
{
	using System;

	/// <summary>
	/// Notification Argments sent through the Notify delegate
	/// </summary>
	public class NotificationArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Default Constructor
		/// </summary>
		public NotificationArgs()
		{
			// Empty string and empty GUID rather than null, so readers of a default instance need
			// no null check.
			DeviceID = string.Empty;
			DeviceGUid = Guid.Empty;
		}

		/// <summary>
		/// Parameterized Constructor
		/// </summary>
		/// <param name="id">Device ID</param>
		public NotificationArgs(string id)
		{
			// The id is stored as given, null included; the GUID stays empty until code in this
			// assembly sets it.
			DeviceID = id;
			DeviceGUid = Guid.Empty;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Device GUID
		/// </summary>
		public Guid DeviceGUid { get; internal set; }

		/// <summary>
		/// Device ID
		/// </summary>
		public string DeviceID { get; internal set; }
		#endregion
	}
}
