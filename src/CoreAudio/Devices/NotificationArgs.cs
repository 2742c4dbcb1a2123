namespace EvtaZa.CoreAudio.Devices
{
	/// <summary>
	/// Arguments of a Core Audio device notification.
	/// </summary>
	public class NotificationArgs : EvtaZa.AudioMixer.NotificationArgs
	{
		/// <summary>
		/// Initializes a new instance for the device id.
		/// </summary>
		public NotificationArgs(string id)
			: base(id)
		{
		}
	}
}
