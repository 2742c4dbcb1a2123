using System;

namespace EvtaZa.Common
{
	/// <summary>
	/// Carries the time from the start of capture to its first data.
	/// </summary>
	public class SkewCalcuatedEventArgs : EventArgs
	{
		public SkewCalcuatedEventArgs(int skewMilliseconds)
		{
			SkewMilliseconds = skewMilliseconds;
		}

		/// <summary>The skew in milliseconds.</summary>
		public int SkewMilliseconds { get; private set; }
	}
}
