using System;
using System.Runtime.InteropServices;

namespace EvtaZa.RalroRen.Helpers
{
	/// <summary>
	/// DirectSound's enumeration callback: a pointer to the device GUID (null for the primary driver),
	/// the description and the module name. Returns true to go on listing.
	/// </summary>
	[UnmanagedFunctionPointer( CallingConvention.StdCall, CharSet = CharSet.Unicode )]
	internal delegate bool LPDSENUMCALLBACKW( IntPtr guid, string description, string module, IntPtr context );
}
