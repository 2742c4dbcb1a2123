namespace EvtaZa.CoreAudio.Interfaces
{
	/// <summary>
	/// Activity state of an audio session.
	/// </summary>
	public enum AudioSessionState
	{
		AudioSessionStateInactive = 0,
		AudioSessionStateActive = 1,
		AudioSessionStateExpired = 2
	}
}
