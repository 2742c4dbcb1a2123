/*
 * Abstract base that binds a CoreAudio AudioUnit to a hardware device through direct P/Invoke
 * calls into the AudioUnit and CoreAudio frameworks. The constructor fixes three things: the
 * default-device selector, the scope (input or output) and the wave format. Subclasses create the
 * unit and supply start and stop. GetAudioStreamFormat turns the wave format into a signed-integer
 * linear PCM description. SetToSelectedDevice binds a chosen device and optional data source, and
 * falls back to SetToDefaultDevice when given null. Both record the applied device ID in shared
 * fields, so a later request for the same device is skipped. Dispose releases the volume
 * controller.
 */
using Curse.Logging;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using MonoMac.AudioToolbox;
using MonoMac.AudioUnit;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// A low-level wrapper for CoreAudio calls
	/// </summary>
	public abstract class BaseCoreAudioManager : IDisposable
	{
		#region Constants and AudioUnit references

		/// <summary>
		/// Static, so one logger is shared by every instance of every subclass.
		/// </summary>
		protected static readonly LogCategory Logger = new LogCategory("CoreAudioManager");

		/// <summary>
		/// Not created here; a subclass must assign it before any device selection, because its
		/// Handle is passed to every AudioUnitSetProperty call.
		/// </summary>
		protected AudioUnit _audioUnit;
		protected bool _isRunning;

		/// <summary>
		/// Element numbers passed as inElement when setting CurrentDevice: 0 addresses the output
		/// side of the unit and 1 the input side.
		/// </summary>
		protected const uint OutputBus = 0;
		protected const uint InputBus = 1;

		/// <summary>
		/// Last applied device and data source; both start at 0, so a first request for device 0
		/// with data source 0 returns early in SetToSelectedDevice.
		/// </summary>
		protected uint _activeDeviceID;
		protected uint _activeDataSourceID;

		protected AudioStreamBasicDescription _audioStreamFormat;

		/// <summary>
		/// Selector read from the system object in SetToDefaultDevice; the scope is compared with
		/// kAudioDevicePropertyScopeInput to choose which elements receive the device.
		/// </summary>
		protected readonly uint _coreAudioDeviceTypeID;
		protected readonly uint _coreAudioDeviceScope;
		protected readonly WaveFormat _format;

		protected List<DeviceToReset> DevicesToReset = new List<DeviceToReset>();

		#endregion

		#region Extern methods

		/// <summary>
		/// The ref uint parameter passes one 32-bit value, such as a device ID, by address;
		/// inDataSize carries its byte count.
		/// </summary>
		[DllImport("/System/Library/Frameworks/AudioUnit.framework/AudioUnit", EntryPoint = "AudioUnitSetProperty")]
		protected static extern AudioUnitStatus AudioUnitSetProperty(IntPtr inUnit, AudioUnitPropertyIDType inID, AudioUnitScopeType inScope, uint inElement, ref uint inData, uint inDataSize);

		/// <summary>
		/// The two setter overloads bind the same native entry point and differ only in whether a
		/// uint or a double is passed by reference; addr points to a marshaled
		/// AudioObjectPropertyAddress.
		/// </summary>
		[DllImport("/System/Library/Frameworks/CoreAudio.framework/CoreAudio", EntryPoint = "AudioObjectSetPropertyData")]
		protected extern static AudioUnitStatus AudioObjectSetPropertyData(uint outputDevice, IntPtr addr, uint inQualifierDataSize, IntPtr inQualifierData, uint ioDataSize, ref uint inData);

		/// <summary>
		/// Getter overloads share one entry point; ioDataSize goes in as the buffer size and comes
		/// back as the bytes written.
		/// </summary>
		[DllImport("/System/Library/Frameworks/CoreAudio.framework/CoreAudio", EntryPoint = "AudioObjectGetPropertyData")]
		protected extern static int AudioObjectGetPropertyData(uint inObjectID, IntPtr inAddress, uint inQualifierDataSize, IntPtr inQualifierData, ref uint ioDataSize, out uint outData);

		[DllImport("/System/Library/Frameworks/CoreAudio.framework/CoreAudio", EntryPoint = "AudioObjectGetPropertyData")]
		protected extern static int AudioObjectGetPropertyData(uint inObjectID, IntPtr inAddress, uint inQualifierDataSize, IntPtr inQualifierData, ref uint ioDataSize, out double outData);

		[DllImport("/System/Library/Frameworks/CoreAudio.framework/CoreAudio", EntryPoint = "AudioObjectSetPropertyData")]
		protected extern static AudioUnitStatus AudioObjectSetPropertyData(uint outputDevice, IntPtr addr, uint inQualifierDataSize, IntPtr inQualifierData, uint ioDataSize, ref double inData);

		#endregion

		#region Constructor

		protected BaseCoreAudioManager(uint coreAudioDeviceTypeID, uint coreAudioDeviceScope, WaveFormat format)
		{
			_coreAudioDeviceTypeID = coreAudioDeviceTypeID;
			_coreAudioDeviceScope = coreAudioDeviceScope;
			_format = format;
		}

		#endregion

		#region Protected Methods

		protected abstract void StartAudioUnit();
		protected abstract void StopAudioUnit();

		/// <summary>
		/// Example: 16-bit stereo at 44100 Hz has BlockAlign 4, so BytesPerFrame and BytesPerPacket
		/// are both 4 because FramesPerPacket is 1; only the signed-integer flag is set.
		/// </summary>
		protected virtual AudioStreamBasicDescription GetAudioStreamFormat()
		{
			var streamFormat = new AudioStreamBasicDescription
			{
				SampleRate = _format.SampleRate,
				Format = AudioFormatType.LinearPCM,
				FramesPerPacket = 1,
				ChannelsPerFrame = _format.Channels,
				BytesPerFrame = _format.BlockAlign,
				BytesPerPacket = _format.BlockAlign,
				BitsPerChannel = _format.BitsPerSample,
				Reserved = 0,
				FormatFlags = AudioFormatFlags.LinearPCMIsSignedInteger
			};

			return streamFormat;
		}

		protected virtual void SetToSelectedDevice(CoreAudioDevice device)
		{
			if (device == null)
			{
				SetToDefaultDevice();
				return;
			}

			uint propSize = sizeof(uint);

			uint deviceID = device.deviceID;
			uint dataSourceID = device.dataSourceID;

			// Both IDs must match to skip, so the same device with a different data source still
			// goes through.
			if (_activeDeviceID == deviceID && _activeDataSourceID == dataSourceID)
			{
				Logger.Warn("Skipping change to device selection. It is already the current device.");
				return;
			}

			// An input-scope manager sets the device on the input element and then on the output
			// element below; an output scope sets only the output element. A failure throws before
			// _activeDeviceID is updated.
			if (_coreAudioDeviceScope == CoreAudioCommon.kAudioDevicePropertyScopeInput)
			{
				AudioUnitStatus status = AudioUnitSetProperty(_audioUnit.Handle,
				                                              AudioUnitPropertyIDType.CurrentDevice,
				                                              AudioUnitScopeType.Global,
				                                              InputBus,
				                                              ref deviceID,
				                                              propSize);

				if (status != AudioUnitStatus.NoError)
				{
					throw new Exception("Failed to setup current device on audio unit! Status: " + status);
				}
			}

			AudioUnitStatus result = AudioUnitSetProperty(_audioUnit.Handle,
			                                              AudioUnitPropertyIDType.CurrentDevice,
			                                              AudioUnitScopeType.Global,
			                                              OutputBus,
			                                              ref deviceID,
			                                              propSize);

			if (result != AudioUnitStatus.NoError)
			{
				throw new Exception("Failed to setup current device on audio unit! Status: " + result);
			}

			// A data source ID of 0 means none, so this step is skipped and _activeDataSourceID
			// keeps its previous value.
			if (dataSourceID != 0)
			{
				AudioObjectPropertyAddress address = new AudioObjectPropertyAddress()
				{
					mSelector = AudioDevice.kAudioDevicePropertyDataSource,
					mScope = _coreAudioDeviceScope,
					mElement = CoreAudioCommon.kAudioObjectPropertyElementMaster
				};

				// The native call takes a pointer to the address, so the struct is copied into
				// unmanaged memory, which the finally block frees.
				IntPtr addressPtr = Marshal.AllocHGlobal(Marshal.SizeOf(address));
				if (addressPtr != IntPtr.Zero)
				{
					Marshal.StructureToPtr(address, addressPtr, false);
					try
					{
						AudioUnitStatus setDataSourceResult = AudioObjectSetPropertyData(deviceID, addressPtr, 0, IntPtr.Zero, sizeof(uint), ref dataSourceID);
						if (setDataSourceResult != AudioUnitStatus.NoError)
						{
							Logger.Warn("Failed set data source ID");
						}

						// Recorded even when the set call reported an error; that case only logs a
						// warning.
						_activeDataSourceID = dataSourceID;
					}
					finally
					{
						Marshal.FreeHGlobal(addressPtr);
					}
				}
			}

			// Reached only after every bus assignment succeeded.
			_activeDeviceID = deviceID;
		}

		/// <summary>
		/// Reads the system default of the type chosen by _coreAudioDeviceTypeID and applies it to
		/// the input bus of an input-scope manager, or the output bus of an output-scope one. The
		/// active ID changes only on success, and the data source ID is left as it was.
		/// </summary>
		protected virtual void SetToDefaultDevice()
		{
			uint propSize = sizeof(uint);

			AudioObjectPropertyAddress Address;
			Address.mSelector = _coreAudioDeviceTypeID;
			Address.mScope = CoreAudioCommon.kAudioObjectPropertyScopeGlobal;
			Address.mElement = CoreAudioCommon.kAudioObjectPropertyElementMaster;

			IntPtr AddressPtr = Marshal.AllocHGlobal(Marshal.SizeOf(Address));
			if (AddressPtr == IntPtr.Zero)
			{
				return;
			}

			Marshal.StructureToPtr(Address, AddressPtr, false);

			try
			{
				uint DefaultDevice;
				// Reads the default device ID from the system object for the selector in
				// _coreAudioDeviceTypeID; propSize goes in as 4 bytes.
				int Result = AudioObjectGetPropertyData(CoreAudioCommon.kAudioObjectSystemObject, AddressPtr, 0, IntPtr.Zero, ref propSize, out DefaultDevice);
				Console.WriteLine("AudioObjectGetPropertyData() returns: {0}", Result);

				// Unlike SetToSelectedDevice, only one element is set here, chosen by scope.
				AudioUnitStatus api_status = AudioUnitSetProperty(_audioUnit.Handle,
				                                                  AudioUnitPropertyIDType.CurrentDevice,
				                                                  AudioUnitScopeType.Global,
				                                                  _coreAudioDeviceScope == CoreAudioCommon.kAudioDevicePropertyScopeInput ? InputBus : OutputBus,
				                                                  ref DefaultDevice,
				                                                  propSize);

				if (api_status == AudioUnitStatus.NoError)
				{
					_activeDeviceID = DefaultDevice;
				}

				Console.WriteLine("AudioUnitSetProperty() returns: {0}", api_status);
			}
			finally
			{
				Marshal.FreeHGlobal(AddressPtr);
			}
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Assigned by subclasses; Dispose releases it.
		/// </summary>
		public IVolumeController DeviceVolume { get; protected set; }

		#endregion

		#region IDisposable Implementation

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Reached from both Dispose() and the finalizer. The controller is nulled after disposal,
		/// so later calls skip it.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (DeviceVolume != null)
			{
				DeviceVolume.Dispose();
				DeviceVolume = null;
			}
		}

		/// <summary>
		/// Runs only when Dispose() was never called, since that call suppresses finalization.
		/// </summary>
		~BaseCoreAudioManager()
		{
			Dispose(false);
		}

		#endregion

		#region Protected Classes

		/// <summary>
		/// Pairs a device ID with a sample rate; instances go into DevicesToReset.
		/// </summary>
		protected class DeviceToReset
		{
			public DeviceToReset(uint inDeviceID, double inSampleRate)
			{
				DeviceID = inDeviceID;
				OriginalSampleRate = inSampleRate;
			}

			public uint DeviceID { get; set; }
			public double OriginalSampleRate { get; set; }
		}

		#endregion
	}
}
