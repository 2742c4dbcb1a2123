namespace EvtaZa.CoreAudio.Interfaces
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Windows Core Audio IAudioMeterInformation, up to GetPeakValue.
	/// </summary>
	[ComImport, Guid("C02216F6-8C67-4B5B-9D00-D008E73E0064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAudioMeterInformation
	{
		[PreserveSig]
		int GetPeakValue(out float peak);
	}
}
