// The device state of the native stand-in (stubs/native/mac.c) that this MonoMac stand-in reads.
using System;
using System.Runtime.InteropServices;

namespace MonoMac
{
	internal static class NativeStandIn
	{
		[DllImport("libstandin.so")]
		public static extern uint standin_unit_device(IntPtr unit);

		[DllImport("libstandin.so")]
		public static extern double standin_nominal_rate(uint device);

		[DllImport("libstandin.so")]
		public static extern void standin_release(IntPtr handle);
	}
}
