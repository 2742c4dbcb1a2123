namespace EvtaZa.AudioMixer
{
	using System;

	/// <summary>
	/// Audio Mixer Exception
	/// </summary>
	public class AudioMixerException : Exception
	{
		#region Constructors

		/// <summary>
		/// Parameterized Constructor
		/// </summary>
		/// <param name="result">Result of the failing winmm call</param>
		/// <param name="nativeCallName">Name of the failing winmm call</param>
		public AudioMixerException(MMResult result, string nativeCallName)
			: base(Message(result, nativeCallName))
		{
			NativeAudioMixerResult = result;
			NativeAudioMixerCallName = nativeCallName;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Native Audio Mixer Call Name
		/// </summary>
		public string NativeAudioMixerCallName { get; private set; }

		/// <summary>
		/// Native Audio Mixer Result
		/// </summary>
		public MMResult NativeAudioMixerResult { get; private set; }
		#endregion

		/// <summary>
		/// To String
		/// </summary>
		public override string ToString()
		{
			// Replaces the base text entirely, so the result omits the message, inner exception
			// and stack trace.
			return Message(NativeAudioMixerResult, NativeAudioMixerCallName);
		}

		private static string Message(MMResult mmResult, string nativeCallName)
		{
			// An MMResult is formatted by its enum name when it has one, otherwise by its number.
			var message = string.Format("MixerAudio Native call ({0}) returned: {1}", nativeCallName, mmResult);
			return message;
		}
	}
}
