namespace EvtaZa.CoreAudio.Interfaces
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Windows Core Audio IAudioSessionEvents, implemented by the client to hear of session changes.
	/// </summary>
	[ComImport, Guid("24918ACC-64B3-37C1-8CA9-74A66E9957A8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAudioSessionEvents
	{
		[PreserveSig]
		int OnDisplayNameChanged([MarshalAs(UnmanagedType.LPWStr)] string displayName, ref Guid eventContext);

		[PreserveSig]
		int OnIconPathChanged([MarshalAs(UnmanagedType.LPWStr)] string iconPath, ref Guid eventContext);

		[PreserveSig]
		int OnSimpleVolumeChanged(float volume, [MarshalAs(UnmanagedType.Bool)] bool isMuted, ref Guid eventContext);

		[PreserveSig]
		int OnChannelVolumeChanged(uint channelCount, IntPtr newVolumes, uint channelIndex, ref Guid eventContext);

		[PreserveSig]
		int OnGroupingParamChanged(ref Guid groupingId, ref Guid eventContext);

		[PreserveSig]
		int OnStateChanged(AudioSessionState state);

		[PreserveSig]
		int OnSessionDisconnected(AudioSessionDisconnectReason disconnectReason);
	}
}
