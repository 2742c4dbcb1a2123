namespace EvtaZa.AudioMixer
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The winmm mixer API declarations
	/// </summary>
	internal static class AudioMixerNativeMethods
	{
		#region Constants

		public const int MAXPNAMELEN = 32;
		public const int MIXER_SHORT_NAME_CHARS = 16;
		public const int MIXER_LONG_NAME_CHARS = 64;

		public const uint MIXER_OBJECTF_MIXER = 0x00000000;
		public const uint MIXER_OBJECTF_WAVEOUT = 0x10000000;
		public const uint MIXER_OBJECTF_WAVEIN = 0x20000000;

		public const uint MIXER_GETLINEINFOF_DESTINATION = 0x00000000;
		#endregion

		#region Native Methods

		[DllImport("winmm.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		public static extern int mixerGetNumDevs();

		[DllImport("winmm.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		public static extern MMResult mixerGetDevCapsW(IntPtr uMxId, ref MIXERCAPS pmxcaps, int cbmxcaps);

		[DllImport("winmm.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		public static extern MMResult mixerGetLineInfoW(IntPtr hmxobj, ref MIXERLINE pmxl, uint fdwInfo);

		[DllImport("winmm.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
		public static extern MMResult mixerGetID(IntPtr hmxobj, out int puMxId, uint fdwId);
		#endregion

		/// <summary>
		/// Throws an AudioMixerException naming the call when the result is not MMSYSERR_NOERROR
		/// </summary>
		public static void Check(MMResult result, string nativeCallName)
		{
			if (result != MMResult.NoError)
			{
				throw new AudioMixerException(result, nativeCallName);
			}
		}
	}
}
