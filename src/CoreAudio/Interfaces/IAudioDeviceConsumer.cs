namespace EvtaZa.CoreAudio.Interfaces
{
	/// <summary>
	/// An object that works on one audio device.
	/// </summary>
	public interface IAudioDeviceConsumer
	{
		/// <summary>The id of the device.</summary>
		string DeviceID { get; }
	}
}
