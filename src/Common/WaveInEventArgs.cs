using System;

namespace EvtaZa.Common
{
	/// <summary>
	/// Carries captured audio.
	/// </summary>
	public class WaveInEventArgs : EventArgs
	{
		public WaveInEventArgs(byte[] buffer, int bytesRecorded)
		{
			Buffer = buffer;
			BytesRecorded = bytesRecorded;
		}

		/// <summary>The buffer; only the first BytesRecorded bytes are valid.</summary>
		public byte[] Buffer { get; private set; }

		/// <summary>The number of valid bytes in Buffer.</summary>
		public int BytesRecorded { get; private set; }
	}
}
