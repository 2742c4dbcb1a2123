namespace EvtaZa.AudioMixer
{
	/// <summary>
	/// The destination line of a mixer device
	/// </summary>
	public class AudioMixerLineInfo
	{
		/// <summary>
		/// Parameterized Constructor
		/// </summary>
		/// <param name="mixerLine">Line as read from winmm</param>
		public AudioMixerLineInfo(MIXERLINE mixerLine)
		{
			MixerLine = mixerLine;
		}

		/// <summary>
		/// Mixer Line
		/// </summary>
		public MIXERLINE MixerLine { get; private set; }
	}
}
