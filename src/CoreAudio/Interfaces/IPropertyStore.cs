namespace EvtaZa.CoreAudio.Interfaces
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.CoreAudio.Structures;

	/// <summary>
	/// Windows IPropertyStore, up to GetValue.
	/// </summary>
	[ComImport, Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPropertyStore
	{
		[PreserveSig]
		int GetCount(out int count);

		[PreserveSig]
		int GetAt(int index, out PropertyKey key);

		[PreserveSig]
		int GetValue(ref PropertyKey key, out PropVariant value);
	}
}
