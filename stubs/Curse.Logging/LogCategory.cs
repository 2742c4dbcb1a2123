// Stand-in for the maker's logging library (Curse.Logging), which can't be had: a named category
// that writes "level category: message data" lines to the console for levels at or above BetaLevel.
using System;

namespace Curse.Logging
{
	/// <summary>
	/// A named logger.
	/// </summary>
	public class LogCategory
	{
		private readonly string m_name;

		public LogCategory(string name)
		{
			m_name = name;
			BetaLevel = LogLevel.Info;
		}

		/// <summary>The lowest level that is written.</summary>
		public LogLevel BetaLevel { get; set; }

		public void Debug(string message, object data = null)
		{
			Write(LogLevel.Debug, message, data);
		}

		public void Info(string message, object data = null)
		{
			Write(LogLevel.Info, message, data);
		}

		public void Warn(string message, object data = null)
		{
			Write(LogLevel.Warn, message, data);
		}

		public void Error(string message, object data = null)
		{
			Write(LogLevel.Error, message, data);
		}

		public void Error(Exception ex, string message = null, object data = null)
		{
			Write(LogLevel.Error, (message ?? string.Empty) + " " + ex, data);
		}

		private void Write(LogLevel level, string message, object data)
		{
			if (level >= BetaLevel)
			{
				Console.WriteLine("{0} {1}: {2} {3}", level, m_name, message, data);
			}
		}
	}
}
