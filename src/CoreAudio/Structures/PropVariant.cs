namespace EvtaZa.CoreAudio.Structures
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A PROPVARIANT as a property store returns it.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct PropVariant
	{
		/// <summary>VT_LPWSTR</summary>
		public const short VT_LPWSTR = 31;
		/// <summary>VT_BLOB</summary>
		public const short VT_BLOB = 65;

		/// <summary>
		/// The variant type.
		/// </summary>
		[FieldOffset(0)] public short vt;
		/// <summary>
		/// The pointer value, such as a string.
		/// </summary>
		[FieldOffset(8)] public IntPtr pointerValue;
		/// <summary>
		/// The blob value.
		/// </summary>
		[FieldOffset(8)] public BLOB blobVal;

		/// <summary>
		/// The value as a string (VT_LPWSTR), or null for any other type.
		/// </summary>
		public string StringValue
		{
			get { return vt == VT_LPWSTR ? Marshal.PtrToStringUni(pointerValue) : null; }
		}
	}
}
