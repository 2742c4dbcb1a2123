using System;

namespace EvtaZa.Common
{
	/// <summary>
	/// Raised when playback or recording stops.
	/// </summary>
	public class SoundStoppedEventArgs : EventArgs
	{
		public SoundStoppedEventArgs(string deviceId, Exception exception, DateTime? bufferTimeoutTimestamp)
		{
			DeviceId = deviceId;
			Exception = exception;
			BufferTimeoutTimestamp = bufferTimeoutTimestamp;
		}

		/// <summary>The device that stopped.</summary>
		public string DeviceId { get; private set; }

		/// <summary>The exception that stopped it, or null for a clean stop.</summary>
		public Exception Exception { get; private set; }

		/// <summary>When the buffer timed out, if it did.</summary>
		public DateTime? BufferTimeoutTimestamp { get; private set; }
	}
}
