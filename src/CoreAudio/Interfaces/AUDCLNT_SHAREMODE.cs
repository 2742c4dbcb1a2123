namespace EvtaZa.CoreAudio.Interfaces
{
	/// <summary>
	/// Share mode of an audio stream.
	/// </summary>
	public enum AUDCLNT_SHAREMODE
	{
		SHARED,
		EXCLUSIVE
	}
}
