using EvtaZa.Common.Structures;

namespace EvtaZa.Common.Interfaces
{
	/// <summary>
	/// Reports the playback position and the format the device plays.
	/// </summary>
	public interface IWavePosition
	{
		/// <summary>The position in bytes.</summary>
		long GetPosition();

		/// <summary>The format sent to the device.</summary>
		WaveFormat OutputWaveFormat { get; }
	}
}
