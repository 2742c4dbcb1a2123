using EvtaZa.Common.Structures;

namespace EvtaZa.Common
{
	/// <summary>
	/// Readable descriptions of formats.
	/// </summary>
	public static class WaveFormatExtensions
	{
		/// <summary>
		/// One line with rate, bits, channels and encoding.
		/// </summary>
		public static string ToLabel(this WaveFormat format)
		{
			return string.Format("{0} Hz, {1} bit, {2} channel(s), {3}", format.SampleRate, format.BitsPerSample, format.Channels, EncodingName(format));
		}

		/// <summary>
		/// Whether the samples are IEEE float.
		/// </summary>
		public static bool IsFloat(this WaveFormat format)
		{
			var extensible = format as WaveFormatExtensible;
			return format.Encoding == WaveFormat.FormatIeeeFloat || (extensible != null && extensible.SubFormat == WaveFormatExtensible.SubTypeIeeeFloat);
		}

		private static string EncodingName(WaveFormat format)
		{
			string name = format.IsFloat() ? "IEEE float" : "PCM";
			return format is WaveFormatExtensible ? name + " (extensible)" : name;
		}
	}
}
