using System;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// The property selectors that every Core Audio object has.
	/// </summary>
	public static class AudioObject
	{
		public static UInt32 kAudioObjectPropertyName = CoreAudioCommon.FOURCC("lnam"); /* R 'CFSt'; The name of the object.*/
		public static UInt32 kAudioObjectPropertyManufacturer = CoreAudioCommon.FOURCC("lmak"); /* R 'CFSt'; The manufacturer of the object.*/
		public static UInt32 kAudioObjectPropertyElementName = CoreAudioCommon.FOURCC("lchn"); /* R 'CFSt'; The name of an element of the object.*/
		public static UInt32 kAudioObjectPropertyElementCategoryName = CoreAudioCommon.FOURCC("lccn"); /* R 'CFSt'; The category of an element of the object.*/
		public static UInt32 kAudioObjectPropertyElementNumberName = CoreAudioCommon.FOURCC("lcnn"); /* R 'CFSt'; The number of an element of the object.*/
	}
}
