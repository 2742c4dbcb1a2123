namespace EvtaZa.MacAudio
{
	/// <summary>
	/// Paths of the macOS frameworks that are imported.
	/// </summary>
	public static class Constants
	{
		public const string AudioToolboxLibrary = "/System/Library/Frameworks/AudioToolbox.framework/AudioToolbox";
	}
}
