/*
 * Holds the descriptive data for one CoreAudio device, optionally narrowed to a data source, and
 * derives its flow and kind from deviceType. Constructors build an empty instance, a copy or a
 * partly filled one. Static helpers fetch the defaults held by the CoreAudioDeviceManager
 * singleton and compare two devices by type and ID.
 */
using System;
using EvtaZa.Common;

namespace EvtaZa.MacAudio
{
	/// <summary>
	/// Class to store information about core audio device
	/// with the same properties as device information on Windows
	/// </summary>
	public class CoreAudioDevice
	{
		#region Properties

		public string deviceName { get; set; }
		public uint deviceID { get; set; }
		public string modelID { get; set; }
		public string uniqueID { get; set; }
		public string manufacturer { get; set; }
		public uint transportType { get; set; }
		public string transportType4CC { get; set; }
		public uint dataSourceID { get; set; }
		public string dataSource4CC { get; set; }
		public string dataSourceName { get; set; }
		public EAudioDeviceType deviceType { get; set; }

		/// <summary>
		/// Input maps to Capture and Output to Render; Unknown or any other value maps to All.
		/// </summary>
		public DeviceFlow DeviceFlow
		{
			get
			{
				switch (deviceType)
				{
					case EAudioDeviceType.EAudioDeviceType_Input:
					{
						return DeviceFlow.Capture;
					}
					case EAudioDeviceType.EAudioDeviceType_Output:
					{
						return DeviceFlow.Render;
					}
					default:
					{
						return DeviceFlow.All;
					}
				}
			}
		}

		/// <summary>
		/// Same mapping as DeviceFlow: Input to Microphone, Output to Speakers, anything else to
		/// Unknown.
		/// </summary>
		public DeviceKind DeviceKind
		{
			get
			{
				switch (deviceType)
				{
					case EAudioDeviceType.EAudioDeviceType_Input:
					{
						return DeviceKind.Microphone;
					}
					case EAudioDeviceType.EAudioDeviceType_Output:
					{
						return DeviceKind.Speakers;
					}
					default:
					{
						return DeviceKind.Unknown;
					}
				}
			}
		}
		#endregion

		#region Constructor

		/// <summary>
		/// Only this constructor fills every string with empty; the others leave unassigned strings
		/// null.
		/// </summary>
		public CoreAudioDevice()
		{
			deviceType = EAudioDeviceType.EAudioDeviceType_Unknown;
			deviceName = String.Empty;
			deviceID = 0;
			modelID = String.Empty;
			uniqueID = String.Empty;
			manufacturer = String.Empty;
			transportType = 0;
			transportType4CC = String.Empty;
			dataSourceID = 0;
			dataSource4CC = String.Empty;
			dataSourceName = String.Empty;
		}

		/// <summary>
		/// With a null source nothing is copied, so the strings stay null and deviceType keeps its
		/// default value.
		/// </summary>
		public CoreAudioDevice(CoreAudioDevice cad)
		{
			if (cad != null)
			{
				deviceType = cad.deviceType;
				deviceName = cad.deviceName;
				deviceID = cad.deviceID;
				modelID = cad.modelID;
				uniqueID = cad.uniqueID;
				manufacturer = cad.manufacturer;
				transportType = cad.transportType;
				transportType4CC = cad.transportType4CC;
				dataSourceID = cad.dataSourceID;
				dataSource4CC = cad.dataSource4CC;
				dataSourceName = cad.dataSourceName;
			}
		}

		public CoreAudioDevice(string aDeviceName)
		{
			deviceName = aDeviceName;
		}

		public CoreAudioDevice(string aDeviceName, string aManufacturer)
		{
			deviceName = aDeviceName;
			manufacturer = aManufacturer;
		}

		public CoreAudioDevice(string aDeviceName, string aManufacturer, EAudioDeviceType aDeviceType)
		{
			deviceName = aDeviceName;
			manufacturer = aManufacturer;
			deviceType = aDeviceType;
		}

		public CoreAudioDevice(EAudioDeviceType aDeviceType, UInt32 aDeviceID)
		{
			deviceName = String.Empty;
			manufacturer = String.Empty;
			deviceType = aDeviceType;
			deviceID = aDeviceID;
		}

		#endregion

		/// <summary>
		/// The data source name wins when non-empty; for example, a device named "Built-in Output"
		/// with data source "Headphones" returns "Headphones".
		/// </summary>
		public string GetDeviceName()
		{
			string returnString = deviceName;

			if (!String.IsNullOrEmpty(dataSourceName))
			{
				returnString = dataSourceName;
			}

			return returnString;
		}

		#region Static members

		/// <summary>
		/// Returns whatever the singleton currently holds for the default.
		/// </summary>
		public static CoreAudioDevice DefaultInputDevice()
		{
			return CoreAudioDeviceManager.Instance.DefaultInputDevice;
		}

		public static CoreAudioDevice DefaultOutputDevice()
		{
			return CoreAudioDeviceManager.Instance.DefaultOutputDevice;
		}

		/// <summary>
		/// Returns a blank device with type Unknown, ID 0 and data source 0.
		/// </summary>
		public static CoreAudioDevice SystemOutputDevice()
		{
			return new CoreAudioDevice();
		}

		/// <summary>
		/// Compares only type and ID, so two entries for one device with different data sources are
		/// equal. A null argument throws NullReferenceException.
		/// </summary>
		public static bool Equals(CoreAudioDevice device1, CoreAudioDevice device2)
		{
			bool equals = false;

			if (device1.deviceType == device2.deviceType && device1.deviceID == device2.deviceID)
			{
				equals = true;
			}

			return equals;
		}

		#endregion
	}
}
