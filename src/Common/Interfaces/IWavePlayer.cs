using System;

namespace EvtaZa.Common.Interfaces
{
	/// <summary>
	/// Plays audio from an IWaveProvider on a device.
	/// </summary>
	public interface IWavePlayer
	{
		/// <summary>Starts or resumes playback.</summary>
		void Play();

		/// <summary>Stops playback.</summary>
		void Stop();

		/// <summary>Sets the provider that playback reads from.</summary>
		void InitializePlayback(IWaveProvider waveProvider);

		/// <summary>Raised when playback stops.</summary>
		event EventHandler<SoundStoppedEventArgs> PlaybackStopped;

		/// <summary>Whether the device is playing.</summary>
		bool DeviceIsActive { get; }

		/// <summary>Whether playback has stopped on an error.</summary>
		bool DeviceHasFaulted { get; }

		/// <summary>Whether the output is muted.</summary>
		bool IsMuted { get; }
	}
}
