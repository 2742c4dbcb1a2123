// Stand-in for MonoMac.AudioUnit (the MonoMac binding): the enums, the component lookup and the
// two callback delegates that src/MacAudio uses.
using MonoMac.AudioToolbox;

namespace MonoMac.AudioUnit
{
	public enum AudioUnitStatus
	{
		NoError = 0,
	}

	public enum AudioUnitScopeType
	{
		Global = 0,
		Input = 1,
		Output = 2,
	}

	public enum AudioUnitPropertyIDType
	{
		CurrentDevice = 2000,
	}

	[System.Flags]
	public enum AudioUnitRenderActionFlags
	{
	}

	public enum AudioTypeOutput
	{
		HAL = 0x6168616c, // 'ahal'
	}

	/// <summary>Called when a unit has captured numberFrames frames on busNumber.</summary>
	public delegate AudioUnitStatus InputDelegate(AudioUnitRenderActionFlags actionFlags, AudioTimeStamp timeStamp, uint busNumber, uint numberFrames, AudioUnit audioUnit);

	/// <summary>Called when a unit wants numberFrames frames for busNumber in data.</summary>
	public delegate AudioUnitStatus RenderDelegate(AudioUnitRenderActionFlags actionFlags, AudioTimeStamp timeStamp, uint busNumber, uint numberFrames, AudioBuffers data);

	/// <summary>
	/// An audio unit type that units are made from.
	/// </summary>
	public class AudioComponent
	{
		private AudioComponent()
		{
		}

		/// <summary>The component of an output unit type; the HAL unit is the one there is.</summary>
		public static AudioComponent FindComponent(AudioTypeOutput output)
		{
			return new AudioComponent();
		}
	}
}
