namespace EvtaZa.MacAudio
{
	/// <summary>
	/// Whether a device captures or plays.
	/// </summary>
	public enum EAudioDeviceType
	{
		EAudioDeviceType_Unknown,
		EAudioDeviceType_Input,
		EAudioDeviceType_Output
	}
}
