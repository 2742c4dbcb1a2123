namespace EvtaZa.AudioMixer
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.Common;

	/// <summary>
	/// A mixer device: its id, flow, name and the destination line of its flow
	/// </summary>
	public class AudioMixerDevice
	{
		#region Constructors

		/// <summary>
		/// Reads the mixer's caps and its first destination line of the flow's type (speakers for
		/// Render, wave-in for Capture). A mixer without such a line gets an empty line: no
		/// connections and an undefined component type.
		/// </summary>
		/// <param name="flow">Device Flow</param>
		/// <param name="id">Mixer ID</param>
		/// <exception cref="AudioMixerException">A winmm call failed</exception>
		public AudioMixerDevice(DeviceFlow flow, int id)
		{
			MIXERCAPS caps = GetCaps(id);
			AudioMixerLineComponentType lineType = (flow == DeviceFlow.Capture ? AudioMixerLineComponentType.DestinationWaveIn : AudioMixerLineComponentType.DestinationSpeakers);
			MIXERLINE line = new MIXERLINE();

			for (int destination = 0; destination < caps.cDestinations; destination++)
			{
				MIXERLINE candidate = GetDestinationLine(id, destination);
				if (candidate.dwComponentType == lineType)
				{
					line = candidate;
					break;
				}
			}

			DeviceId = id;
			Flow = flow;
			DeviceName = caps.szPname;
			LineInfo = new AudioMixerLineInfo(line);
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Mixer ID
		/// </summary>
		public int DeviceId { get; private set; }

		/// <summary>
		/// Device Flow
		/// </summary>
		public DeviceFlow Flow { get; private set; }

		/// <summary>
		/// Device Name (the product name of the mixer caps)
		/// </summary>
		public string DeviceName { get; private set; }

		/// <summary>
		/// Destination Line
		/// </summary>
		public AudioMixerLineInfo LineInfo { get; private set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// The id of the mixer that a waveOut device belongs to, or -1 on error
		/// </summary>
		/// <param name="waveOutId">waveOut device id</param>
		public static int GetWaveOutId(int waveOutId)
		{
			return GetMixerId(waveOutId, AudioMixerNativeMethods.MIXER_OBJECTF_WAVEOUT);
		}

		/// <summary>
		/// The id of the mixer that a waveIn device belongs to, or -1 on error
		/// </summary>
		/// <param name="waveInId">waveIn device id</param>
		public static int GetWaveInId(int waveInId)
		{
			return GetMixerId(waveInId, AudioMixerNativeMethods.MIXER_OBJECTF_WAVEIN);
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// The caps of a mixer
		/// </summary>
		internal static MIXERCAPS GetCaps(int id)
		{
			MIXERCAPS caps = new MIXERCAPS();
			AudioMixerNativeMethods.Check(AudioMixerNativeMethods.mixerGetDevCapsW(new IntPtr(id), ref caps, Marshal.SizeOf(typeof(MIXERCAPS))), "mixerGetDevCapsW");
			return caps;
		}

		/// <summary>
		/// A destination line of a mixer, by its index
		/// </summary>
		internal static MIXERLINE GetDestinationLine(int id, int destination)
		{
			MIXERLINE line = new MIXERLINE();
			line.cbStruct = (uint)Marshal.SizeOf(typeof(MIXERLINE));
			line.dwDestination = (uint)destination;
			AudioMixerNativeMethods.Check(AudioMixerNativeMethods.mixerGetLineInfoW(new IntPtr(id), ref line, AudioMixerNativeMethods.MIXER_OBJECTF_MIXER | AudioMixerNativeMethods.MIXER_GETLINEINFOF_DESTINATION), "mixerGetLineInfoW");
			return line;
		}
		#endregion

		#region Private Methods

		private static int GetMixerId(int waveId, uint objectType)
		{
			int mixerId;
			MMResult result = AudioMixerNativeMethods.mixerGetID(new IntPtr(waveId), out mixerId, objectType);
			return (result == MMResult.NoError ? mixerId : -1);
		}
		#endregion
	}
}
