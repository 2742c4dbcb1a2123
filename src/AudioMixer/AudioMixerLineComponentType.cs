namespace EvtaZa.AudioMixer
{
	/// <summary>
	/// Component type of a mixer destination line (MIXERLINE_COMPONENTTYPE_DST_*)
	/// </summary>
	public enum AudioMixerLineComponentType
	{
		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_UNDEFINED
		/// </summary>
		DestinationUndefined = 0,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_DIGITAL
		/// </summary>
		DestinationDigital = 1,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_LINE
		/// </summary>
		DestinationLine = 2,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_MONITOR
		/// </summary>
		DestinationMonitor = 3,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_SPEAKERS
		/// </summary>
		DestinationSpeakers = 4,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_HEADPHONES
		/// </summary>
		DestinationHeadphones = 5,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_TELEPHONE
		/// </summary>
		DestinationTelephone = 6,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_WAVEIN
		/// </summary>
		DestinationWaveIn = 7,

		/// <summary>
		/// MIXERLINE_COMPONENTTYPE_DST_VOICEIN
		/// </summary>
		DestinationVoiceIn = 8
	}
}
