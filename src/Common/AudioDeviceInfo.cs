using System;

namespace EvtaZa.Common
{
	/// <summary>
	/// Describes one audio device, whichever API listed it.
	/// </summary>
	public class AudioDeviceInfo
	{
		/// <summary>The API's own id of the device.</summary>
		public string DeviceID { get; set; }

		/// <summary>The device GUID, or Guid.Empty when it has none.</summary>
		public Guid DeviceGuid { get; set; }

		/// <summary>The friendly name of the device.</summary>
		public string Title { get; set; }

		/// <summary>The friendly name of the endpoint's interface.</summary>
		public string EpDeviceTitle { get; set; }

		/// <summary>Render or capture.</summary>
		public DeviceFlow Flow { get; set; }

		/// <summary>The device state.</summary>
		public DeviceState State { get; set; }

		/// <summary>What kind of device this is.</summary>
		public DeviceKind Kind { get; set; }

		/// <summary>The role the device was found for.</summary>
		public DeviceRole Role { get; set; }

		/// <summary>A string that identifies the physical device.</summary>
		public string Fingerprint { get; set; }

		/// <summary>A readable format description.</summary>
		public string Format { get; set; }
	}
}
