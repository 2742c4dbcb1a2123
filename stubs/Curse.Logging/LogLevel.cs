// Stand-in for the maker's logging library (Curse.Logging), which can't be had: the levels that the
// project's code names.
namespace Curse.Logging
{
	/// <summary>
	/// Log levels, lowest first.
	/// </summary>
	public enum LogLevel
	{
		Trace,
		Debug,
		Info,
		Warn,
		Error
	}
}
