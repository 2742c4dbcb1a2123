using System;

namespace EvtaZa.Common.Interfaces
{
	/// <summary>
	/// Reads and sets the volume and mute state of a device or session.
	/// </summary>
	public interface IVolumeController : IDisposable
	{
		/// <summary>Volume from 0.0 to 1.0.</summary>
		float Volume { get; set; }

		/// <summary>Whether the device or session is muted.</summary>
		bool IsMuted { get; set; }
	}
}
