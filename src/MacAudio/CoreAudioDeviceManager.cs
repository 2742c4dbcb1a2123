using System;
using System.Runtime.InteropServices;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// Reads the system's default input and output devices from Core Audio.
	/// </summary>
	public class CoreAudioDeviceManager
	{
		[DllImport("/System/Library/Frameworks/CoreAudio.framework/CoreAudio")]
		private extern static int AudioObjectGetPropertyData(uint inObjectID, ref AudioObjectPropertyAddress inAddress, uint inQualifierDataSize, IntPtr inQualifierData, ref uint ioDataSize, out uint outData);

		private static readonly CoreAudioDeviceManager _instance = new CoreAudioDeviceManager();

		public static CoreAudioDeviceManager Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// The system default input device with its data source, or null when there is none.
		/// </summary>
		public CoreAudioDevice DefaultInputDevice
		{
			get { return GetDefaultDevice(CoreAudioCommon.FOURCC("dIn "), EAudioDeviceType.EAudioDeviceType_Input, CoreAudioCommon.kAudioDevicePropertyScopeInput); }
		}

		/// <summary>
		/// The system default output device with its data source, or null when there is none.
		/// </summary>
		public CoreAudioDevice DefaultOutputDevice
		{
			get { return GetDefaultDevice(CoreAudioCommon.FOURCC("dOut"), EAudioDeviceType.EAudioDeviceType_Output, CoreAudioCommon.kAudioDevicePropertyScopeOutput); }
		}

		private static CoreAudioDevice GetDefaultDevice(uint selector, EAudioDeviceType deviceType, uint scope)
		{
			uint deviceID, dataSourceID;
			if (GetProperty(CoreAudioCommon.kAudioObjectSystemObject, selector, CoreAudioCommon.kAudioObjectPropertyScopeGlobal, out deviceID) != 0 || deviceID == 0)
			{
				return null;
			}

			var device = new CoreAudioDevice(deviceType, deviceID);
			// A device without data sources answers with an error and keeps data source 0.
			if (GetProperty(deviceID, AudioDevice.kAudioDevicePropertyDataSource, scope, out dataSourceID) == 0)
			{
				device.dataSourceID = dataSourceID;
				device.dataSource4CC = CoreAudioCommon.ToFOURCC(dataSourceID);
			}
			return device;
		}

		private static int GetProperty(uint objectID, uint selector, uint scope, out uint value)
		{
			var address = new AudioObjectPropertyAddress
			{
				mSelector = selector,
				mScope = scope,
				mElement = CoreAudioCommon.kAudioObjectPropertyElementMaster
			};
			uint size = sizeof(uint);
			return AudioObjectGetPropertyData(objectID, ref address, 0, IntPtr.Zero, ref size, out value);
		}
	}
}
