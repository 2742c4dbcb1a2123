namespace EvtaZa.Common
{
	/// <summary>
	/// State of a device; the values equal Core Audio's DEVICE_STATE_* flags.
	/// </summary>
	public enum DeviceState
	{
		Unknown = 0,
		Active = 1,
		Disabled = 2,
		NotPresent = 4,
		Unplugged = 8
	}
}
