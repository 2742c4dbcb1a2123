namespace EvtaZa.CoreAudio.Interfaces
{
	/// <summary>
	/// Why an audio session was disconnected.
	/// </summary>
	public enum AudioSessionDisconnectReason
	{
		DisconnectReasonDeviceRemoval = 0,
		DisconnectReasonServerShutdown = 1,
		DisconnectReasonFormatChanged = 2,
		DisconnectReasonSessionLogoff = 3,
		DisconnectReasonSessionDisconnected = 4,
		DisconnectReasonExclusiveModeOverride = 5
	}
}
