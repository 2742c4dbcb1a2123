namespace EvtaZa.Common
{
	/// <summary>
	/// Direction of a device; the values equal Core Audio's EDataFlow.
	/// </summary>
	public enum DeviceFlow
	{
		Render = 0,
		Capture = 1,
		All = 2
	}
}
