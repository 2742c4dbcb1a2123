namespace EvtaZa.CoreAudio.Interfaces
{
	/// <summary>
	/// Role of a default endpoint.
	/// </summary>
	public enum ERole
	{
		eConsole,
		eMultimedia,
		eCommunications
	}
}
