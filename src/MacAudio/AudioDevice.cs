using System;
using System.Linq;
using MonoMac.Foundation;
using System.Runtime.InteropServices;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// These are our audio device property constants.
	/// </summary>
	public static class AudioDevice
	{
		// Availability
		public static UInt32 kAudioDevicePropertyJackIsConnected = CoreAudioCommon.FOURCC("jack");/* R 'bool'; A boolean value indicating if the given device, channel or stream has a jack connected. Note that some channels or streams may not have controls for this property.  The master device and master channels should not need to provide this property.*/

		// Volume and Mute
		public static UInt32 kAudioDevicePropertyVolumeScalar = CoreAudioCommon.FOURCC("volm"); /* RW 'Float32'; The value of the volume control as a scalar in the range [0.0, 1.0]. Note that the if a device has no volume control, this property shouldn't be present, not just return 0. */
		/// <summary>
		/// Both this and volm describe the same volume control, one as a scalar and one in dB. vold
		/// packs as 'v'=0x76, 'o'=0x6F, 'l'=0x6C, 'd'=0x64, giving 0x766F6C64.
		/// </summary>
		public static UInt32 kAudioDevicePropertyVolumeDecibels = CoreAudioCommon.FOURCC("vold"); /* RW 'Float32'; The value of the volume control in decibels (dB).  If there is no volume control, this property shouldn't be present, not just return 0.*/
		/// <summary>
		/// A trailing '#' (0x23) marks the range or list companion of a selector here, as with
		/// spn#, ssc#, csc# and bsz#. The result is an AudioValueRange of two Float64 values, not a
		/// single Float32.
		/// </summary>
		public static UInt32 kAudioDevicePropertyVolumeRangeDecibels = CoreAudioCommon.FOURCC("vdb#");   /* R  'AudioValueRange'; The minimum and maximum values of the volume control in decibels (dB). If a device has no volume control, this property shouldn't be present, not just return 0dB for both Min and Max.*/
		/// <summary>
		/// The Float32 buffer carries the scalar in and the matching dB value out.
		/// </summary>
		public static UInt32 kAudioDevicePropertyVolumeScalarToDecibels = CoreAudioCommon.FOURCC("v2db");  /* RW  'Float32'; Gets or sets the value of the volume control in decibels (dB) corresponding to a scalar volume. Setting this is analogous to setting the volume decibels property except that the value of the scalar volume is left unchanged but the value of the volume decibels may be changed slightly to a neighboring value that is consistent with the value of the scalar.*/
		/// <summary>
		/// This is the inverse of v2db: a dB value goes in and the matching scalar comes out.
		/// </summary>
		public static UInt32 kAudioDevicePropertyVolumeDecibelsToScalar = CoreAudioCommon.FOURCC("db2v");  /* RW  'Float32'; Gets the scalar volume that corresponds to the given value of the volume control in decibels (dB). Both Get and Set are allowed for this property. Setting this property is equivalent to setting the scalar volume property except that the value of the dB volume is left unchanged but the value of the scalar volume may be changed slightly to a neighboring scalar value that corresponds to the given dB value.*/
		/// <summary>
		/// 'f32 ' in the comment is the same four-byte float as Float32 elsewhere. The pan acts on
		/// the channel pair named by spn#, so read that first to know which channels move.
		/// </summary>
		public static UInt32 kAudioDevicePropertyStereoPan = CoreAudioCommon.FOURCC("span"); /* RW  'f32 '; The value of a stereo panning control as a scalar value in the range [0.0, 1.0].*/
		/// <summary>
		/// This holds two UInt32 channel numbers, eight bytes in all, so a buffer sized for one
		/// UInt32 is too small.
		/// </summary>
		public static UInt32 kAudioDevicePropertyStereoPanChannels = CoreAudioCommon.FOURCC("spn#"); /* RW  'UInt32[2]'; The pair of channel numbers used with the Stereo Pan property.*/
		/// <summary>
		/// When the selector is absent the device has no mute control; that is different from a
		/// false value. Check that the property exists before treating mute as off.
		/// </summary>
		public static UInt32 kAudioDevicePropertyMute = CoreAudioCommon.FOURCC("mute"); /* RW 'boolean'; If true, the device is muted. Note that the if a device doesn't have a mute control, this property shouldn't be present, not just return false.*/
		public static UInt32 kAudioDevicePropertySolo = CoreAudioCommon.FOURCC("solo"); /* RW 'boolean'; If true, the device is soloed.*/

		// Extensions
		public static UInt32 kAudioDevicePropertyPhantomPower = CoreAudioCommon.FOURCC("phan");  /* RW 'boolean'; If true, the device has phantom power. Note that this is only used by pro audio mic preamps to support 48V phantom power.*/
		public static UInt32 kAudioDevicePropertyPhaseInvert = CoreAudioCommon.FOURCC("phsi");  /* RW 'boolean'; If true, the device has phase invert.*/
		public static UInt32 kAudioDevicePropertyClipLight = CoreAudioCommon.FOURCC("clip");   /* R 'boolean'; If true, the light is lit indicating signal clipping*/
		public static UInt32 kAudioDevicePropertyTalkback = CoreAudioCommon.FOURCC("talb");   /* RW 'boolean'; If true, the device has an intercom device switched to the input.*/
		public static UInt32 kAudioDevicePropertyListenback = CoreAudioCommon.FOURCC("lsnb");  /* RW 'boolean'; If true, the device has an intercom device switched to the output.*/
		/// <summary>
		/// The value is an opaque ID chosen by the driver. Show users the text from lscn rather
		/// than the number, and take values to write back only from the ssc# list.
		/// </summary>
		public static UInt32 kAudioDevicePropertyDataSource = CoreAudioCommon.FOURCC("ssrc");  /* RW 'l   '; The UInt32 representation of the data source currently driving the device. This could be a microphone or analog input source for example. Note that this property's values are not guaranteed to be human readable or sensibly displayed. The DataSourceNameForID property is used to get potentially localized, user readable strings to describe these values.*/
		public static UInt32 kAudioDevicePropertyDataSources = CoreAudioCommon.FOURCC("ssc#"); /*  R 'l[]'; An array of the data sources available to select from on the device or device channel.*/
		public static UInt32 kAudioDevicePropertyDataSourceNameForIDCFString = CoreAudioCommon.FOURCC("lscn"); /*  R 'cfst'; Translate the given data source ID into a localized, user readable CFString.*/
		/// <summary>
		/// Like lscn, this takes a data source ID as input. A device may answer it while ssc# is
		/// empty.
		/// </summary>
		public static UInt32 kAudioDevicePropertyDataSourceKindForID = CoreAudioCommon.FOURCC("ssck"); /* R 'UInt32'; An audio device's data sources are either input terminals or output terminals defined according to the data in the terminal type properties below. Note that it is possible for a device or channel to return a value for this property, but have no data sources. This generally indicates fixed input or output paths that have no selectable data sources.*/
		/// <summary>
		/// This follows the data source pattern: csrc holds the current ID, csc# lists the choices,
		/// lcsn names one and csck gives its kind.
		/// </summary>
		public static UInt32 kAudioDevicePropertyClockSource = CoreAudioCommon.FOURCC("csrc"); /* RW 'l   '; The UInt32 representation of the clock source currently driving the device. This could be an internal clock, or one synced to an external source.  Note that this property's values are not guaranteed to be sensibly displayable. The ClockSourceNameForID property is used to get potentially localized, user readable strings to describe these values.*/
		public static UInt32 kAudioDevicePropertyClockSources = CoreAudioCommon.FOURCC("csc#"); /*R  'l[]'; An array of the clock sources available to select from on the device or device channel.*/
		public static UInt32 kAudioDevicePropertyClockSourceNameForIDCFString = CoreAudioCommon.FOURCC("lcsn"); /*  R 'cfst'; Translate the given clock source ID into a localized, user readable CFString.*/
		public static UInt32 kAudioDevicePropertyClockSourceKindForID = CoreAudioCommon.FOURCC("csck"); /* R 'UInt32'; An audio device's clock sources may be derived from internal clocks, clocks embedded in the digital audio bit-streams (conveyed either through S/PDIF or the HAL's I/O protocol) or an external word clock.*/
		/// <summary>
		/// Absence means the feature is unsupported, so check that the property exists rather than
		/// relying on a false value.
		/// </summary>
		public static UInt32 kAudioDevicePropertyPlayThru = CoreAudioCommon.FOURCC("thru"); /* RW 'boolean'; If true, play through is enabled on the device. Play through is a feature where the device passes the audio through when the system isn't running. Note that if the device doesn't support this feature, this property shouldn't be present, not just return false.*/
		public static UInt32 kAudioDevicePropertyPlayThruSolo = CoreAudioCommon.FOURCC("thrs"); /* RW 'boolean'; If true, play through is soloed.*/
		/// <summary>
		/// The PlayThru volume family mirrors the plain volume selectors with codes starting with
		/// 'm': mvsc, mvdb, mvd#, mv2d, mv2s, mspn and msp#.
		/// </summary>
		public static UInt32 kAudioDevicePropertyPlayThruVolumeScalar = CoreAudioCommon.FOURCC("mvsc"); /*  RW  'f32'; Like kAudioDevicePropertyVolumeScalar, for the output destination (speaker) of a device that has destination routing.*/
		public static UInt32 kAudioDevicePropertyPlayThruVolumeDecibels = CoreAudioCommon.FOURCC("mvdb"); /* RW 'f32'; Like kAudioDevicePropertyVolumeDecibels, for the output destination (speaker) of a device that has destination routing.*/
		public static UInt32 kAudioDevicePropertyPlayThruVolumeRangeDecibels = CoreAudioCommon.FOURCC("mvd#"); /* Like kAudioDevicePropertyVolumeRangeDecibels, for the output destination (speaker) of a device that has destination routing.*/
		/// <summary>
		/// The converters here are mv2d and mv2s. They cannot be built from v2db and db2v by
		/// changing one letter.
		/// </summary>
		public static UInt32 kAudioDevicePropertyPlayThruVolumeScalarToDecibels = CoreAudioCommon.FOURCC("mv2d"); /* Like kAudioDevicePropertyVolumeScalarToDecibels, for the output destination (speaker) of a device that has destination routing.*/
		public static UInt32 kAudioDevicePropertyPlayThruVolumeDecibelsToScalar = CoreAudioCommon.FOURCC("mv2s"); /* Like kAudioDevicePropertyVolumeDecibelsToScalar, for the output destination (speaker) of a device that has destination routing.*/
		public static UInt32 kAudioDevicePropertyPlayThruStereoPan = CoreAudioCommon.FOURCC("mspn"); /* Like kAudioDevicePropertyStereoPan, for the output destination (speaker) of a device that has destination routing.*/
		public static UInt32 kAudioDevicePropertyPlayThruStereoPanChannels = CoreAudioCommon.FOURCC("msp#"); /* Like kAudioDevicePropertyStereoPanChannels, for the output destination (speaker) of a device that has destination routing.*/
		/// <summary>
		/// Valid values are those listed by mdd#, and mddc gives the text to show for one.
		/// </summary>
		public static UInt32 kAudioDevicePropertyPlayThruDestination = CoreAudioCommon.FOURCC("mdds"); /* RW 'UInt32'; The UInt32 representation of the destination currently being used for playthru. This could be a speaker or headphone output. Note that this property's values are not guaranteed to be sensibly displayed. The Play Thru Destination Name For ID property is used to get potentially localized, user readable strings to describe these values.*/
		public static UInt32 kAudioDevicePropertyPlayThruDestinations = CoreAudioCommon.FOURCC("mdd#"); /* R 'UInt32[]'; An array of the destinations available for play through on the device or device channel.*/
		public static UInt32 kAudioDevicePropertyPlayThruDestinationNameForIDCFString = CoreAudioCommon.FOURCC("mddc"); /* R 'cfst'; Translate the given play through destination ID into a localized, user readable CFString.*/
		/// <summary>
		/// This is the same trio again: nlvl is the current value, nlv# the choices and lcnl the
		/// name.
		/// </summary>
		public static UInt32 kAudioDevicePropertyChannelNominalLineLevel = CoreAudioCommon.FOURCC("nlvl"); /* RW 'UInt32'; The UInt32 representation of the nominal line level currently in use on this device or channel. Note that this property's values are not guaranteed to be sensibly displayed. The Channel Nominal Line Level Name For ID property is used to get potentially localized, user readable strings to describe these values.*/
		public static UInt32 kAudioDevicePropertyChannelNominalLineLevels = CoreAudioCommon.FOURCC("nlv#"); /* R 'UInt32[]'; An array of the nominal line levels available to select from on the device or device channel.*/
		public static UInt32 kAudioDevicePropertyChannelNominalLineLevelNameForIDCFString = CoreAudioCommon.FOURCC("lcnl"); /* R 'cfst'; Translate the given nominal line level ID into a localized, user readable CFString.*/
		/// <summary>
		/// This is the same trio again: hipf is the current value, hip# the choices and hipl the
		/// name.
		/// </summary>
		public static UInt32 kAudioDevicePropertyHighPassFilterSetting = CoreAudioCommon.FOURCC("hipf"); /* RW 'UInt32'; The UInt32 representation of the high pass filter setting currently in use on this device or channel. Note that this property's values are not guaranteed to be sensibly displayed. The High Pass Filter Setting Name For ID property is used to get potentially localized, user readable strings to describe these values.*/
		public static UInt32 kAudioDevicePropertyHighPassFilterSettings = CoreAudioCommon.FOURCC("hip#"); /* R 'UInt32[]'; An array of the high pass filter settings available to select from on the device or device channel.*/
		public static UInt32 kAudioDevicePropertyHighPassFilterSettingNameForIDCFString = CoreAudioCommon.FOURCC("hipl"); /* R 'cfst'; Translate the given high pass filter setting ID into a localized, user readable CFString.*/

		// Subdevices
		public static UInt32 kAudioDevicePropertySubVolumeScalar = CoreAudioCommon.FOURCC("svlm"); /* RW 'f32 '; The value of the volume control as a scalar in the range [0.0, 1.0].*/
		public static UInt32 kAudioDevicePropertySubVolumeDecibels = CoreAudioCommon.FOURCC("svld"); /* RW 'f32 '; The value of the volume control in decibels (dB)*/
		public static UInt32 kAudioDevicePropertySubVolumeRangeDecibels = CoreAudioCommon.FOURCC("svd#"); /* R 'AudioValueRange'; The minimum and maximum values of the volume control in decibels (dB). */
		public static UInt32 kAudioDevicePropertySubVolumeScalarToDecibels = CoreAudioCommon.FOURCC("sv2d"); /* RW  'Float32'; Gets or sets the value of the volume control in decibels (dB) corresponding to a scalar volume. Setting this is analogous to setting the volume decibels property except that the value of the scalar volume is left unchanged but the value of the volume decibels may be changed slightly to a neighboring value that is consistent with the value of the scalar.*/
		public static UInt32 kAudioDevicePropertySubVolumeDecibelsToScalar = CoreAudioCommon.FOURCC("sd2v"); /* RW 'Float32'; Gets the scalar volume that corresponds to the given value of the volume control in decibels (dB). Both Get and Set are allowed for this property. Setting this property is equivalent to setting the scalar volume property except that the value of the dB volume is left unchanged but the value of the scalar volume may be changed slightly to a neighboring scalar value that corresponds to the given dB value.*/
		public static UInt32 kAudioDevicePropertySubMute = CoreAudioCommon.FOURCC("smut"); /* RW 'boolean'; If true, the device is muted.*/

		// Public Constants
		public static UInt32 kAudioDevicePropertyConfigurationApplication = CoreAudioCommon.FOURCC("capp"); /* RW  'CFStr'; CFStringRef. A CFString containing the bundle ID of the preferred configuration application for this device.*/

		// Global and Device
		public static UInt32 kAudioDevicePropertyDeviceUID = CoreAudioCommon.FOURCC("uid "); /* R 'cfst'; CFStringRef. A CFString that is a persistent token that can be used to identify the device.*/
		/// <summary>
		/// This token identifies the model, not one unit, so it cannot tell apart two devices of
		/// the same model.
		/// </summary>
		public static UInt32 kAudioDevicePropertyModelUID = CoreAudioCommon.FOURCC("muid"); /* R 'cfst'; CFStringRef. A CFString that is a persistent token that can be used to identify the model of the device.*/
		/// <summary>
		/// Compare the result against the Transport constants. Their codes use printable ASCII, so
		/// the top byte stays below 0x80 and reading the SInt32 into a UInt32 keeps the same value.
		/// For example, bltn is 0x626C746E either way.
		/// </summary>
		public static UInt32 kAudioDevicePropertyTransportType = CoreAudioCommon.FOURCC("tran"); /* R 'SInt32'; The SInt32 representation of the device's transport method as defined in AudioHardwareBase.h Note that any value not listed there is subject to change and not public API.*/
		/// <summary>
		/// The result is a list of AudioObjectIDs, so size the buffer from the property's data size
		/// rather than for one ID.
		/// </summary>
		public static UInt32 kAudioDevicePropertyRelatedDevices = CoreAudioCommon.FOURCC("akin"); /* R 'AudioObjectID'; An array of audio objects representing related devices. See the property for more information.*/
		/// <summary>
		/// A clock domain of 0 never counts as shared, so two devices that both report 0 are not
		/// known to be in sync.
		/// </summary>
		public static UInt32 kAudioDevicePropertyClockDomain = CoreAudioCommon.FOURCC("clkd"); /* R 'UInt32'; The UInt32 representation of the clock domain of the device for synchronization purposes. Devices with the same non-zero clock domain are synchronized.*/
		public static UInt32 kAudioDevicePropertyDeviceIsAlive = CoreAudioCommon.FOURCC("livn"); /*  R 'bool'; A boolean where a value of true indicates that the device is "alive". A live device is ready to be used for input or output. A device can go not alive when it is unplugged for example, in which case a value of false will be returned.*/
		public static UInt32 kAudioDevicePropertyDeviceIsRunning = CoreAudioCommon.FOURCC("goin");  /* R 'bool'; A boolean where a value of false indicates that the device is idling. Device idling is when all IO is stopped, but the IO streams of the device remain "alive". This allows an input only device to maintain it's input streams, but not have the device be generating data indefinately.*/
		/// <summary>
		/// The two bools are stored back to back; the value at index zero is the first of the pair.
		/// </summary>
		public static UInt32 kAudioDevicePropertyDeviceCanBeDefaultDevice = CoreAudioCommon.FOURCC("dflt"); /* RW 'bool'; A pair of boolean values where a value of true indicates that the device (the value at index zero of the array) can be used as the input or output device in the standard IO units. The use of a pair of bool values here allows for multiple input/output devices.*/
		public static UInt32 kAudioDevicePropertyDeviceCanBeDefaultSystemDevice = CoreAudioCommon.FOURCC("sflt"); /* RW   'bool'; A pair of boolean values where a value of true indicates that the device (the value at index zero of the array) can be used as the input or output for system sounds. This is not exclusively the devices used for alerts but can include all UI sounds for example, button clicks etc. As such, these device should be chosen to be as unobtrusive as possible. The use of a pair of bool values here allows for multiple input/output devices.*/
		/// <summary>
		/// Latency is counted in frames, not time; divide by nsrt to get seconds. For example, 480
		/// frames at 48000 Hz is 10 ms.
		/// </summary>
		public static UInt32 kAudioDevicePropertyLatency = CoreAudioCommon.FOURCC("ltnc"); /* R 'UInt32'; The number of frames in the IO buffers between recording an audio sample in the device's audio input stream and when that sample gets played by the device. Note that devices can have channel specific latencies as well. In such cases, get the channel latency and add it to this device latency.*/
		public static UInt32 kAudioDevicePropertyStreams = CoreAudioCommon.FOURCC("stm#"); /* R 'AudioObjectID [0]'; An array of audio stream ID numbers representing the streams (see AudioStream.h) available from and to hardware. Note that this property returns only the streams that are associated with section 0 of an output device and section 0 of an input device. These streams provide the stereo pair, topology, etc.*/

		// Controls
		public static UInt32 kAudioObjectPropertyControlList = CoreAudioCommon.FOURCC("ctrl"); /* R  'AudioObjectID[]'; An array of audio control ID numbers representing the controls (see AudioControl.h) available from this device.*/
		/// <summary>
		/// The offset is in frames, like ltnc. For example, 256 frames at 44100 Hz is about 5.8 ms.
		/// </summary>
		public static UInt32 kAudioDevicePropertySafetyOffset = CoreAudioCommon.FOURCC("saft"); /* R 'UInt32'; The number of frames of the safety offset of the HAL. The safety offset is used to ensure that device can maintain is real time guarantee of I/O with the client in the face of I/O scheduling latency in both the HAL and client.*/
		/// <summary>
		/// The value is a Float64, so the data size must be eight bytes, unlike the four-byte
		/// Float32 named for asrt.
		/// </summary>
		public static UInt32 kAudioDevicePropertyNominalSampleRate = CoreAudioCommon.FOURCC("nsrt"); /* RW 'Float64'; The current nominal sample rate of the audio hardware device.*/
		public static UInt32 kAudioDevicePropertyAvailableNominalSampleRates = CoreAudioCommon.FOURCC("nsr#"); /* R 'AudioValueRange[]'; A variable length array of AudioValueRange structures indicating the nominal sample rates the device supports.*/
		public static UInt32 kAudioDevicePropertyIcon = CoreAudioCommon.FOURCC("icon"); /* R 'CFURL'; CFURLRef. A CFURL which points to the bundle with the device's icon.*/
		/// <summary>
		/// Treat any non-zero value as hidden, not just 1.
		/// </summary>
		public static UInt32 kAudioDevicePropertyIsHidden = CoreAudioCommon.FOURCC("hidn"); /* R  'UInt32'; Returns non-zero if the device is supposed to be hidden from the user, zero if it should be visible.*/
		/// <summary>
		/// This holds two UInt32 channel numbers, as with spn#.
		/// </summary>
		public static UInt32 kAudioDevicePropertyPreferredChannelsForStereo = CoreAudioCommon.FOURCC("dch2"); /* R 'UInt32[2]'; Used to get or set the preferred stereo channels. Note that this property is expected to be settable by the end user and, as such, if the device requires that the user be able to change this setting, then the device's driver must cause the output of the HAL to be correctly configured such that the audio outputs go where the user wants them to go.*/
		/// <summary>
		/// The data size must cover the layout header plus every channel description, so compute it
		/// from the description count.
		/// </summary>
		public static UInt32 kAudioDevicePropertyPreferredChannelLayout = CoreAudioCommon.FOURCC("srnd"); /* R 'AudioChannelLayout'; Used to get or set the preferred channel layout. Note that when setting this property, because it is a variable length structure, you must pass an pointer to the property's data. That pointer should reference a struct whose first field is the channel layout and the remaining fields are the AudioChannelDescription structures. Be sure to specifiy the correct value in inDataSize in AudioHardwareSetProperty().*/
		/// <summary>
		/// The 'UInt8 *' name selectors (name, makr, chnm, ccnm and cnnm) return MacRoman bytes,
		/// not UTF-8. The CFString selectors beside them avoid that conversion.
		/// </summary>
		public static UInt32 kAudioDevicePropertyDeviceName = CoreAudioCommon.FOURCC("name"); /* R 'UInt8 *'; A read only, C string that contains a generic character array representation of the name of the device. Note that this property is here to serve a special purpose, specifically to permit the AudioDeviceRead/Write routines fetch the name of a device. The value returned is in MacRoman encoding so that AudioDeviceRead/Write would provide usable results for tape recordings which may have been made on older systems. Clients are encouraged to use the DeviceNameCFString property.*/
		/// <summary>
		/// The value is copied from AudioObject when this class is first initialised, so later
		/// changes to that field are not seen here.
		/// </summary>
		public static UInt32 kAudioDevicePropertyDeviceNameCFString = AudioObject.kAudioObjectPropertyName; /* R 'CFSt'; CFStringRef. A CFString that contains the name of the device.*/
		public static UInt32 kAudioDevicePropertyDeviceManufacturer = CoreAudioCommon.FOURCC("makr"); /* R 'UInt8 *'; A read only, C string that contains a generic character array representation of the manufacturer of the device. Note that this property is here to serve a special purpose, specifically to permit the AudioDeviceRead/Write routines fetch the manufacturer of a device. The value returned is in MacRoman encoding so that AudioDeviceRead/Write would provide usable results for tape recordings which may have been made on older systems. Clients are encouraged to use the DeviceManufacturerCFString property.*/
		public static UInt32 kAudioDevicePropertyDeviceManufacturerCFString = AudioObject.kAudioObjectPropertyManufacturer; /* R 'CFSt'; CFStringRef. A CFString that contains the name of the manufacturer of the device.*/
		public static UInt32 kAudioDevicePropertyRegisterBufferList = CoreAudioCommon.FOURCC("rbuf"); /* R 'AudioBufferList'; This routine can be used to pre-register an existing AudioBufferList with the HAL. This exists solely to allow clients to pass in an AudioBufferList they expect to work with in IOProcs. This lets the client avoid a cmalloc call in the IOProc. The buffer descriptions are specified by writing out an AudioBufferList where the buffer list is the memory and the number of frames and channel count is set.*/
		/// <summary>
		/// This size is in bytes, whereas fsiz counts frames. For example, 512 frames of
		/// two-channel Float32 is 512 × 2 × 4 = 4096 bytes.
		/// </summary>
		public static UInt32 kAudioDevicePropertyBufferSize = CoreAudioCommon.FOURCC("bsiz"); /* RW 'UInt32'; An unsigned integer containing the size of a device's IO buffer.*/
		public static UInt32 kAudioDevicePropertyBufferSizeRange = CoreAudioCommon.FOURCC("bsz#"); /* R 'AudioBufferSizeRange'; The range of allowable sizes of a device's IO buffers.*/
		public static UInt32 kAudioDevicePropertyChannelName = CoreAudioCommon.FOURCC("chnm"); /* R  'UInt8 *'; A read only, C string that contains a generic character array representation of the name of the channel. Note that this property is here to serve a special purpose, specifically to permit the AudioDeviceRead/Write routines fetch the name of a channel. The value returned is in MacRoman encoding so that AudioDeviceRead/Write would provide usable results for tape recordings which may have been made on older systems. Clients are encouraged to use the kAudioObjectPropertyElementName property. */
		public static UInt32 kAudioDevicePropertyChannelNameCFString = AudioObject.kAudioObjectPropertyElementName; /* R 'CFSt'; CFStringRef. A CFString that contains the name of the channel.*/
		public static UInt32 kAudioDevicePropertyChannelCategoryName = CoreAudioCommon.FOURCC("ccnm"); /* R 'UInt8 *'; A read only, C string that contains a generic character array representation of the category of this device. Note that this property is here to serve a special purpose, specifically to permit the AudioDeviceRead/Write routines fetch the name of a channel's category. The value returned is in MacRoman encoding so that AudioDeviceRead/Write would provide usable results for tape recordings which may have been made on older systems. Clients are encouraged to use the kAudioObjectPropertyElementCategoryName property. */
		public static UInt32 kAudioDevicePropertyChannelCategoryNameCFString = AudioObject.kAudioObjectPropertyElementCategoryName; /* R 'CFSt'; CFStringRef. A CFString that contains the category of the channel.*/
		public static UInt32 kAudioDevicePropertyChannelNumberName = CoreAudioCommon.FOURCC("cnnm"); /* R 'UInt8 *'; A read only, C string that contains a generic character array representation of the number of this channel. Note that this property is here to serve a special purpose, specifically to permit the AudioDeviceRead/Write routines fetch the number of a device. The value returned is in MacRoman encoding so that AudioDeviceRead/Write would provide usable results for tape recordings which may have been made on older systems. Clients are encouraged to use the kAudioObjectPropertyElementNumberName property. */
		public static UInt32 kAudioDevicePropertyChannelNumberNameCFString = AudioObject.kAudioObjectPropertyElementNumberName; /* R 'CFSt'; CFStringRef. A CFString that contains the number of the channel.*/
		/// <summary>
		/// A trailing '?' (0x3F) marks a query selector here, as with sfm?. Non-zero means the
		/// device can be used for mixing.
		/// </summary>
		public static UInt32 kAudioDevicePropertySupportsMixing = CoreAudioCommon.FOURCC("mix?"); /* R 'UInt32'; A read-only UInt32 that specifies if the device object can be use for mixing.  If a device object cannot be used for mixing, a client should attempt to use a different device for mixing.  Note that devices which can resample will probably be able to support mixing.*/
		public static UInt32 kAudioDevicePropertyStreamFormat = CoreAudioCommon.FOURCC("sfmt"); /* RW 'AudioStreamBasicDescription'; An AudioStreamBasicDescription structure describing the basic stream format. */
		public static UInt32 kAudioDevicePropertyStreamFormats = CoreAudioCommon.FOURCC("sfm#"); /* R 'AudioStreamBasicDescription[]'; An array of AudioStreamBasicDescription structures describing the basic stream headers that the device supports.*/
		/// <summary>
		/// The format goes in and comes back in the same buffer, with the supported flag written
		/// into it.
		/// </summary>
		public static UInt32 kAudioDevicePropertyStreamFormatSupported = CoreAudioCommon.FOURCC("sfm?"); /* R 'AudioStreamBasicDescription'; An AudioStreamBasicDescription structure describing a format that you would like to verify the capability of. The format that's returned is a copy of the format given with a 1 or 0 N the format field indicating if the format is supported or not respectively. */
		public static UInt32 kAudioDevicePropertyStreamFormatMatch = CoreAudioCommon.FOURCC("sfmm"); /* R 'AudioStreamBasicDescription'; An AudioStreamBasicDescription structure describing a format that you would like to find the "closest" match for. The format that will be returned is fully filled out.*/
		/// <summary>
		/// This selector and the four after it are separate codes from the CFString forms (lscn,
		/// lcsn, mddc, lcnl and hipl). Swapping one for the other changes the selector that is
		/// sent.
		/// </summary>
		public static UInt32 kAudioDevicePropertyDataSourceNameForID = CoreAudioCommon.FOURCC("sscn"); /* R 'CFString'; Deprecated Constants */
		public static UInt32 kAudioDevicePropertyClockSourceNameForID = CoreAudioCommon.FOURCC("cscn");
		public static UInt32 kAudioDevicePropertyPlayThruDestinationNameForID = CoreAudioCommon.FOURCC("mddn");
		public static UInt32 kAudioDevicePropertyChannelNominalLineLevelNameForID = CoreAudioCommon.FOURCC("cnlv");
		public static UInt32 kAudioDevicePropertyHighPassFilterSettingNameForID = CoreAudioCommon.FOURCC("chip");
		public static UInt32 kAudioDevicePropertyPlugIn = CoreAudioCommon.FOURCC("plug"); /* R 'AudioObjectID'; The AudioObject that owns of the AudioDevice object.*/
		/// <summary>
		/// This property is notification-only, so register a listener for it; a value read from it
		/// has no meaning of its own.
		/// </summary>
		public static UInt32 kAudioDevicePropertyDeviceHasChanged = CoreAudioCommon.FOURCC("diff"); /* R 'bool'; A notification-only property that indicates when the device is believed to have changed in some way (but it is not otherwise possible to know in what way it has changed).*/
		public static UInt32 kAudioDevicePropertyDeviceIsRunningSomewhere = CoreAudioCommon.FOURCC("gone"); /* R 'bool'; A notification-only property that indicates when some process somewhere in the system is using the audio device. If you're writing a normal application, there is no need to ever listen for this property. However, if you're writing software with specialized access to the hardware, for example the HAL's implementation of MIDI, this notification allows you to stop IO when other applications aren't using it and start it again when they are. To facilitate this form of behavior, clients are allowed to call AudioDeviceStartAtTime() in response to this notification to schedule the device to begin running at a future time.*/
		/// <summary>
		/// This property is notification-only as well; over packs to 0x6F766572.
		/// </summary>
		public static UInt32 kAudioDeviceProcessorOverload = CoreAudioCommon.FOURCC("over"); /* R 'bool'; A notification-only property that indicates when the HAL was unable to process all the IO it was supposed to for a device. This is generally not a problem for applications because the HAL can only have a problem with IO when another app is hogging the device (because when an app stops IO on the device that it's using, the HAL will allow the other apps to run).*/
		public static UInt32 kAudioDevicePropertyIOStoppedAbnormally = CoreAudioCommon.FOURCC("stpd"); /* RPA 'bool'; A notification-only property that indicates when the HAL has detected that a running device has stopped unexpectedly.  There are circumstances in which macOS puts a hold on this sort of thing by pausing and resuming I/O wherein this property will not fire. It is expected that the few clients that can and do listen for this sort of thing will use the primary services property unless they need to know specifically that I/O has stopped on a device.*/
		/// <summary>
		/// pid_t is signed, so when read into a UInt32 the unset value -1 arrives as 0xFFFFFFFF
		/// (4294967295).
		/// </summary>
		public static UInt32 kAudioDevicePropertyHogMode = CoreAudioCommon.FOURCC("oink"); /* RW 'pid_t'; A property used to determine what application process is hogging the device. If the value is -1, hog mode is not currently set. */
		/// <summary>
		/// The size is in frames, and fsz# gives the range a written value must fall within.
		/// </summary>
		public static UInt32 kAudioDevicePropertyBufferFrameSize = CoreAudioCommon.FOURCC("fsiz"); /* RW 'UInt32'; An unsigned integer containing the size of a device's IO buffer in frames. */
		public static UInt32 kAudioDevicePropertyBufferFrameSizeRange = CoreAudioCommon.FOURCC("fsz#"); /* RW 'AudioValueRange'; A structure describing the maximum and minimum range a device's IO buffer may be in frames. */
		/// <summary>
		/// When this is non-zero, IOProc code must read the frame count on each call instead of
		/// assuming the fsiz value.
		/// </summary>
		public static UInt32 kAudioDevicePropertyUsesVariableBufferFrameSizes = CoreAudioCommon.FOURCC("vfsz"); /* R 'UInt32'; A non-zero UInt32 indicates that IOProcs may be called with varying buffers sizes. A value of zero indicates that the device always uses the same IO buffer size.*/
		/// <summary>
		/// For example, 0.25 means the IOProcs run for a quarter of each cycle.
		/// </summary>
		public static UInt32 kAudioDevicePropertyIOCycleUsage = CoreAudioCommon.FOURCC("ncyc"); /* R 'Float32'; A scalar representing the portion of the IO cycle in which the IOProcs are running. The range of values if from 0 to 1.0, where 0 means that IOProcs are never running and 1.0 means the clients IOProcs are always running.*/
		public static UInt32 kAudioDevicePropertyStreamConfiguration = CoreAudioCommon.FOURCC("slay"); /* R 'AudioBufferList'; This is the AudioDevice version of the stream configuration property as defined on kAudioStreamPropertyPhysicalFormat. This version is needed for legacy reasons.*/
		public static UInt32 kAudioDevicePropertyIOProcStreamUsage = CoreAudioCommon.FOURCC("suse"); /* RW 'AudioHardwareIOProcStreamUsage'; This property is used to specify which of a devices streams an IOProc will access. The return value on an application's IOProc indicates which of it's streams it needs. This is done by setting the corresponding boolean in the UInt32 array to a non-zero value.*/
		/// <summary>
		/// This is the measured rate, as opposed to the nominal nsrt, so the two values can differ
		/// slightly.
		/// </summary>
		public static UInt32 kAudioDevicePropertyActualSampleRate = CoreAudioCommon.FOURCC("asrt"); /* R 'Float32'; The actual sample rate being seen by AMCP at the point right after the HAL's input converter.*/
	}
}
