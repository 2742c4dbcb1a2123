using System;

namespace EvtaZa.Common
{
	/// <summary>
	/// Raised when the first captured data arrives.
	/// </summary>
	public class CaptureStartedEventArgs : EventArgs
	{
		public CaptureStartedEventArgs()
		{
		}
	}
}
