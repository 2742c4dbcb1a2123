using System;
using EvtaZa.Common.Structures;

namespace EvtaZa.Common.Interfaces
{
	/// <summary>
	/// Captures audio from a device.
	/// </summary>
	public interface IWaveIn
	{
		/// <summary>Raised with each block of captured audio.</summary>
		event EventHandler<WaveInEventArgs> DataAvailable;

		/// <summary>Raised when recording stops.</summary>
		event EventHandler<SoundStoppedEventArgs> RecordingStopped;

		/// <summary>Raised when the first data arrives.</summary>
		event EventHandler<CaptureStartedEventArgs> CaptureStarted;

		/// <summary>Raised once the capture skew is known.</summary>
		event EventHandler<SkewCalcuatedEventArgs> SkewCalcuated;

		/// <summary>The format of the captured audio.</summary>
		WaveFormat WaveFormat { get; set; }

		/// <summary>Starts capturing.</summary>
		void StartRecording();

		/// <summary>Stops capturing.</summary>
		void StopRecording();

		/// <summary>Whether the device is capturing.</summary>
		bool DeviceIsActive { get; }

		/// <summary>Whether capture has stopped on an error.</summary>
		bool DeviceHasFaulted { get; }
	}
}
