namespace EvtaZa.AudioMixer
{
	using System.Collections.Generic;
	using EvtaZa.Common;

	/// <summary>
	/// Lists the audio devices of the Windows mixer API
	/// </summary>
	public class AudioMixerClient
	{
		/// <summary>
		/// Initialize. The mixer API is read by mixer id on every call, so no handle is opened
		/// and nothing is kept.
		/// </summary>
		public void Initialize()
		{
		}

		/// <summary>
		/// One device per mixer whose destination lines include a speakers line (Render) or a
		/// wave-in line (Capture), the first such line deciding; other mixers are left out.
		/// </summary>
		/// <param name="count">Number of devices returned</param>
		/// <exception cref="AudioMixerException">A winmm call failed</exception>
		public IEnumerable<AudioMixerDevice> GetAllDevices(out int count)
		{
			List<AudioMixerDevice> devices = new List<AudioMixerDevice>();
			int mixerCount = AudioMixerNativeMethods.mixerGetNumDevs();

			for (int id = 0; id < mixerCount; id++)
			{
				MIXERCAPS caps = AudioMixerDevice.GetCaps(id);
				for (int destination = 0; destination < caps.cDestinations; destination++)
				{
					AudioMixerLineComponentType lineType = AudioMixerDevice.GetDestinationLine(id, destination).dwComponentType;
					if (lineType == AudioMixerLineComponentType.DestinationSpeakers || lineType == AudioMixerLineComponentType.DestinationWaveIn)
					{
						devices.Add(new AudioMixerDevice(lineType == AudioMixerLineComponentType.DestinationSpeakers ? DeviceFlow.Render : DeviceFlow.Capture, id));
						break;
					}
				}
			}

			count = devices.Count;
			return devices;
		}
	}
}
