/*
 * Imports the dsound.dll calls that walk the playback and capture devices through an
 * LPDSENUMCALLBACKW callback. It also holds the default voice playback and capture GUIDs, which
 * GetDeviceID resolves to the GUID of an actual device.
 */
using System;
using System.Runtime.InteropServices;

namespace EvtaZa.RalroRen.Helpers
{
	/// <summary>
	/// The dsound.dll functions that list devices and resolve the default devices.
	/// </summary>
	internal static class DirectSoundNativeMethods
	{
		/// <summary>DSDEVID_DefaultVoicePlayback</summary>
		public static readonly Guid DSDEVID_DefaultVoicePlayback = new Guid( "def00002-9c6d-47ed-aaf1-4dda8f2b5c03" );

		/// <summary>DSDEVID_DefaultVoiceCapture</summary>
		public static readonly Guid DSDEVID_DefaultVoiceCapture = new Guid( "def00003-9c6d-47ed-aaf1-4dda8f2b5c03" );

		[DllImport( "dsound.dll", ExactSpelling = true )]
		public static extern int DirectSoundEnumerateW( LPDSENUMCALLBACKW callback, IntPtr context );

		[DllImport( "dsound.dll", ExactSpelling = true )]
		public static extern int DirectSoundCaptureEnumerateW( LPDSENUMCALLBACKW callback, IntPtr context );

		/// <summary>
		/// source goes by reference because DirectSound takes a GUID pointer, and the HRESULT is
		/// returned as an int; destination gets the GUID of the device that a default alias
		/// currently stands for.
		/// </summary>
		[DllImport( "dsound.dll", ExactSpelling = true )]
		public static extern int GetDeviceID( [In] ref Guid source, out Guid destination );
	}
}
