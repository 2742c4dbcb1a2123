namespace EvtaZa.Common
{
	/// <summary>
	/// Playback state of a player; Stopped is the default.
	/// </summary>
	public enum PlaybackState
	{
		Stopped = 0,
		Playing,
		Stopping
	}
}
