namespace EvtaZa.AudioMixer
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Capabilities of a mixer device (MIXERCAPSW; mmsystem.h packs its structures on 1 byte)
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	internal struct MIXERCAPS
	{
		public ushort wMid;
		public ushort wPid;
		public uint vDriverVersion;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = AudioMixerNativeMethods.MAXPNAMELEN)]
		public string szPname;

		public uint fdwSupport;
		public uint cDestinations;
	}
}
