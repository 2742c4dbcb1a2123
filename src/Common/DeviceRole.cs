namespace EvtaZa.Common
{
	/// <summary>
	/// Role of a default device; the values equal Core Audio's ERole.
	/// </summary>
	public enum DeviceRole
	{
		Console = 0,
		Multimedia = 1,
		Communications = 2
	}
}
