namespace EvtaZa.AudioMixer
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A mixer line (MIXERLINEW; mmsystem.h packs its structures on 1 byte). Its Target member,
	/// a nested struct in Windows, is laid out here as the fields prefixed Target.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct MIXERLINE
	{
		/// <summary>Size of this structure, in bytes</summary>
		public uint cbStruct;

		/// <summary>Destination line index</summary>
		public uint dwDestination;

		/// <summary>Source line index (source lines only)</summary>
		public uint dwSource;

		/// <summary>Line identifier</summary>
		public uint dwLineID;

		/// <summary>Status and support flags (MIXERLINE_LINEF_*)</summary>
		public uint fdwLine;

		/// <summary>Driver-specific data</summary>
		public IntPtr dwUser;

		/// <summary>Component type of the line</summary>
		public AudioMixerLineComponentType dwComponentType;

		/// <summary>Number of channels</summary>
		public uint cChannels;

		/// <summary>Number of source lines connected to this destination line</summary>
		public uint cConnections;

		/// <summary>Number of controls of the line</summary>
		public uint cControls;

		/// <summary>Short name of the line</summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = AudioMixerNativeMethods.MIXER_SHORT_NAME_CHARS)]
		public string szShortName;

		/// <summary>Name of the line</summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = AudioMixerNativeMethods.MIXER_LONG_NAME_CHARS)]
		public string szName;

		/// <summary>Target.dwType: target media device type (MIXERLINE_TARGETTYPE_*)</summary>
		public uint TargetType;

		/// <summary>Target.dwDeviceID: target device identifier</summary>
		public uint TargetDeviceID;

		/// <summary>Target.wMid: manufacturer identifier</summary>
		public ushort TargetMid;

		/// <summary>Target.wPid: product identifier</summary>
		public ushort TargetPid;

		/// <summary>Target.vDriverVersion: driver version</summary>
		public uint TargetDriverVersion;

		/// <summary>Target.szPname: product name of the target device</summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = AudioMixerNativeMethods.MAXPNAMELEN)]
		public string TargetPname;
	}
}
