using EvtaZa.Common.Structures;

namespace EvtaZa.Common.Interfaces
{
	/// <summary>
	/// A source of audio bytes in one format.
	/// </summary>
	public interface IWaveProvider
	{
		/// <summary>The format of the bytes that Read returns.</summary>
		WaveFormat WaveFormat { get; }

		/// <summary>Reads up to count bytes into buffer at offset; returns the bytes read.</summary>
		int Read(byte[] buffer, int offset, int count);
	}
}
