namespace EvtaZa.CoreAudio.Interfaces
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Windows Core Audio IAudioSessionManager.
	/// </summary>
	[ComImport, Guid("BFA971F1-4D5E-40BB-935E-967039BFBEE4"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAudioSessionManager
	{
		[PreserveSig]
		int GetAudioSessionControl([In, MarshalAs(UnmanagedType.LPStruct)] Guid sessionId, uint streamFlags, out IAudioSessionControl sessionControl);

		[PreserveSig]
		int GetSimpleAudioVolume([In, MarshalAs(UnmanagedType.LPStruct)] Guid sessionId, uint streamFlags, out ISimpleAudioVolume audioVolume);
	}
}
