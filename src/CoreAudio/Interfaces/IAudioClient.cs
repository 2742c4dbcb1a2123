namespace EvtaZa.CoreAudio.Interfaces
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.Common.Structures;

	/// <summary>
	/// Windows Core Audio IAudioClient.
	/// </summary>
	[ComImport, Guid("1CB9AD4C-DBFA-4c32-B178-C2F568A703B2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAudioClient
	{
		[PreserveSig]
		int Initialize(AUDCLNT_SHAREMODE shareMode, uint streamFlags, ulong bufferDuration, ulong devicePeriod, [In, MarshalAs(UnmanagedType.LPStruct)] WaveFormat format, [In, MarshalAs(UnmanagedType.LPStruct)] Guid audioSessionId);

		[PreserveSig]
		int GetBufferSize(out uint size);

		[PreserveSig]
		int GetStreamLatency(out ulong latency);

		[PreserveSig]
		int GetCurrentPadding(out uint frameCount);

		[PreserveSig]
		int IsFormatSupported(AUDCLNT_SHAREMODE shareMode, [In, MarshalAs(UnmanagedType.LPStruct)] WaveFormat format, [Out, MarshalAs(UnmanagedType.LPStruct)] out WaveFormatExtensible closestMatch);

		[PreserveSig]
		int GetMixFormat(out IntPtr format);

		[PreserveSig]
		int GetDevicePeriod(out ulong processInterval, out ulong minimumInterval);

		[PreserveSig]
		int Start();

		[PreserveSig]
		int Stop();

		[PreserveSig]
		int Reset();

		[PreserveSig]
		int SetEventHandle(IntPtr handle);

		[PreserveSig]
		int GetService([In, MarshalAs(UnmanagedType.LPStruct)] Guid interfaceId, [Out, MarshalAs(UnmanagedType.IUnknown)] out object instancePtr);
	}
}
