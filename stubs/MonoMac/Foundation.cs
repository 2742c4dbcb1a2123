// Stand-in for MonoMac.Foundation (the MonoMac binding): the two members that src/MacAudio uses.
using System;
using System.Threading;

namespace MonoMac.Foundation
{
	/// <summary>
	/// Marks a method exported to the Objective-C runtime under a selector; here it only names it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector)
		{
			Selector = selector;
		}

		public string Selector { get; private set; }
	}

	/// <summary>
	/// The calling thread.
	/// </summary>
	public static class NSThread
	{
		/// <summary>Blocks the calling thread for the given number of seconds.</summary>
		public static void SleepFor(double timeInterval)
		{
			Thread.Sleep(TimeSpan.FromSeconds(timeInterval));
		}
	}
}
