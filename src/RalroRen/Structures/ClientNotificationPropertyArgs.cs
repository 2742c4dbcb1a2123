using EvtaZa.Common;

namespace EvtaZa.RalroRen.Structures
{
	/// <summary>
	/// Arguments of a device property change.
	/// </summary>
	public class ClientNotificationPropertyArgs : ClientNotificationArgs
	{
		public ClientNotificationPropertyArgs()
		{
		}

		public ClientNotificationPropertyArgs(AudioDeviceInfo deviceInfo, PropertyKey propertyKey)
			: base(deviceInfo)
		{
			PropertyKey = propertyKey;
		}

		/// <summary>The changed property.</summary>
		public PropertyKey PropertyKey { get; private set; }
	}
}
