using System;
using System.Linq;
using MonoMac.Foundation;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// These are our core audio constants.
	/// </summary>
	public static class CoreAudioCommon
	{
		/// <summary>
		/// This is a helper method to convert a four character code to a UInt32.
		/// </summary>
		/// <returns>The four character code as a UInt32.</returns>
		/// <param name="fourChars">Four chars.</param>
		public static UInt32 FOURCC(String fourChars)
		{
			// A FourCharCode is simply a mnemonic device to store UInt32's.
			if(fourChars.Length != 4)
			{
				// Zero is also ElementMaster, NoError and the Unknown transport, so a bad code
				// cannot be told apart from those. A null string throws at Length before this
				// check.
				return 0;
			}

			// Masking keeps only the low byte of each char, so characters above 0xFF lose their
			// high bits. For example, "glob" packs as 0x676C6F62, with the first character in the
			// top byte.
			UInt32 out1 = ((uint)fourChars[0] & 0xff);
			UInt32 out2 = ((uint)fourChars[1] & 0xff);
			UInt32 out3 = ((uint)fourChars[2] & 0xff);
			UInt32 out4 = ((uint)fourChars[3] & 0xff);
			return (out1 << 24) | (out2 << 16) | (out3 << 8) | out4;
		}

		/// <summary>
		/// Convert a four char code from a UInt32 to an ASCII string.
		/// </summary>
		/// <returns>The FOURCC.</returns>
		/// <param name="value">Value.</param>
		public static String ToFOURCC(UInt32 value)
		{
			// Bytes are read most significant first, mirroring FOURCC, and each char holds a value
			// from 0 to 255.
			char[] fourChars = new char[4];
			fourChars[0] = (char)((value >> 24) & 0xFF);
			fourChars[1] = (char)((value >> 16) & 0xFF);
			fourChars[2] = (char)((value >> 8) & 0xFF);
			fourChars[3] = (char)(value & 0xFF);

			return new String(fourChars);
		}

		// Let a NULL address or property element be a wildcard.
		public static UInt32 kAudioObjectPropertySelectorWildcard = FOURCC("****");
		/// <summary>
		/// The scope, selector and class wildcards all share the value of "****", which is
		/// 0x2A2A2A2A; only the element wildcard is all ones.
		/// </summary>
		public static UInt32 kAudioObjectPropertyScopeWildcard = FOURCC("****");
		public static UInt32 kAudioObjectPropertyElementWildcard = 0xFFFFFFFF;
		public static UInt32 kAudioObjectClassIDWildcard = FOURCC("****");

		// The AudioObjectID for the object that represents the system.
		public static UInt32 kAudioObjectSystemObject = 1;

		// These are our audio object property scope constants.
		public static UInt32 kAudioObjectPropertyScopeGlobal = FOURCC("glob");
		/// <summary>
		/// Zero is also kAudioHardwareNoError and the Unknown transport.
		/// </summary>
		public static UInt32 kAudioObjectPropertyElementMaster = 0;

		// The various core audio error constants.
		public static UInt32 kAudioHardwareNoError = 0;

		public static UInt32 kAudioObjectPropertyScopeInput = FOURCC("inpt");
		public static UInt32 kAudioObjectPropertyScopeOutput = FOURCC("outp");

		/// <summary>
		/// Static initializers run in textual order, so these fields must stay below the object
		/// scopes they copy, or they would get 0.
		/// </summary>
		public static UInt32 kAudioDevicePropertyScopeInput = kAudioObjectPropertyScopeInput;
		public static UInt32 kAudioDevicePropertyScopeOutput = kAudioObjectPropertyScopeOutput;
		public static float kAudioThresholdLimit = 0.35f;

		/// <summary>
		/// Posters and observers must use these exact strings. The first one lacks the
		/// "Notification" suffix that the other two carry.
		/// </summary>
		public static string kAudioDeviceChangeNotification = "AudioDeviceChange";
		public static string kAudioOutputDeviceChangeNotification = "AudioOutputDeviceChangeNotification";
		public static string kAudioInputDeviceChangeNotification = "AudioInputDeviceChangeNotification";
	}
}
