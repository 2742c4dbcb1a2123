using System;
using MonoMac.Foundation;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// These are our audio device transport constants.
	/// </summary>
	public static class Transport
	{
		/// <summary>
		/// Zero is also what FOURCC returns for a string that is not four characters long, so a
		/// mistyped code in this table would read as Unknown.
		/// </summary>
		public static UInt32 kAudioDeviceTransportTypeUnknown = 0;
		public static UInt32 kAudioDeviceTransportTypeBuiltIn = CoreAudioCommon.FOURCC("bltn"); /* the device is physically built into the computer system and connected via a proprietary data bus*/
		public static UInt32 kAudioDeviceTransportTypeAggregate = CoreAudioCommon.FOURCC("grup"); /* the device is an Aggregate Audio Device*/
		public static UInt32 kAudioDeviceTransportTypeAutoAggregate = CoreAudioCommon.FOURCC("fgrp"); /* the device is an Aggregate Audio Device automatically created by the system*/
		public static UInt32 kAudioDeviceTransportTypeVirtual = CoreAudioCommon.FOURCC("virt"); /* the device is a Virtual Audio Device*/
		/// <summary>
		/// The trailing space is required: "pci" alone is three characters, and FOURCC would return
		/// 0.
		/// </summary>
		public static UInt32 kAudioDeviceTransportTypePCI = CoreAudioCommon.FOURCC("pci "); /* the device is connected via the PCI bus*/
		public static UInt32 kAudioDeviceTransportTypeUSB = CoreAudioCommon.FOURCC("usb "); /* the device is connected via USB*/
		/// <summary>
		/// Digits pack as characters, not as a number: '1', '3', '9', '4' give 0x31333934, not
		/// 1394.
		/// </summary>
		public static UInt32 kAudioDeviceTransportTypeFireWire = CoreAudioCommon.FOURCC("1394"); /* the device is connected via FireWire*/
		public static UInt32 kAudioDeviceTransportTypeBluetooth = CoreAudioCommon.FOURCC("blue"); /* the device is connected via Bluetooth*/
		public static UInt32 kAudioDeviceTransportTypeHDMI = CoreAudioCommon.FOURCC("hdmi"); /* the device is connected via HDMI*/
		public static UInt32 kAudioDeviceTransportTypeDisplayPort = CoreAudioCommon.FOURCC("dprt"); /* the device is connected via DisplayPort*/
		public static UInt32 kAudioDeviceTransportTypeAirPlay = CoreAudioCommon.FOURCC("airp"); /* the device is connected via AirPlay*/
		public static UInt32 kAudioDeviceTransportTypeAVB = CoreAudioCommon.FOURCC("eavb"); /*  device is connect via avb network*/
		public static UInt32 kAudioDeviceTransportTypeThunderbolt = CoreAudioCommon.FOURCC("thun"); /* device is connected via Thunderbolt*/
	}
}
