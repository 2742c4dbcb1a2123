namespace EvtaZa.Common
{
	/// <summary>
	/// Kind of device, matched against the first word of its friendly name.
	/// </summary>
	public enum DeviceKind
	{
		Unknown,
		Speakers,
		Microphone,
		Headphones,
		Headset
	}
}
