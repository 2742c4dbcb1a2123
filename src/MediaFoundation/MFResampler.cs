using System;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using NAudio.Dsp;

namespace EvtaZa.MediaFoundation
{
	/// <summary>
	/// Converts a source to another format: 16/24-bit PCM or 32-bit float, channel count and sample
	/// rate. It reads from the source only what the requested output needs.
	/// </summary>
	public class MFResampler : IWaveProvider, IDisposable
	{
		private readonly IWaveProvider m_source;
		private readonly WaveFormat m_outputFormat;
		private readonly WdlResampler m_resampler;
		private byte[] m_sourceBuffer;
		private float[] m_samples;

		public MFResampler(IWaveProvider source, WaveFormat outputFormat, int bufferBytes)
		{
			m_source = source;
			m_outputFormat = outputFormat;
			m_sourceBuffer = new byte[Math.Max(bufferBytes, source.WaveFormat.BlockAlign)];
			m_samples = new float[0];
			if (source.WaveFormat.SampleRate != outputFormat.SampleRate)
			{
				// Linear interpolation with a low-pass filter: every input frame is used once, so
				// a whole period in gives a whole period out.
				m_resampler = new WdlResampler();
				m_resampler.SetMode(true, 2, false);
				m_resampler.SetFilterParms();
				m_resampler.SetFeedMode(false);
				m_resampler.SetRates(source.WaveFormat.SampleRate, outputFormat.SampleRate);
			}
		}

		/// <summary>The output format.</summary>
		public WaveFormat WaveFormat
		{
			get { return m_outputFormat; }
		}

		/// <summary>
		/// Reads up to count bytes of converted audio.
		/// </summary>
		public int Read(byte[] buffer, int offset, int count)
		{
			int channels = m_outputFormat.Channels;
			int outFrames = count / m_outputFormat.BlockAlign;
			if (outFrames == 0)
			{
				return 0;
			}
			if (m_samples.Length < outFrames * channels)
			{
				m_samples = new float[outFrames * channels];
			}
			if (m_resampler == null)
			{
				int frames = ReadSource(outFrames, m_samples, 0);
				return WriteSamples(m_samples, 0, frames * channels, buffer, offset);
			}
			float[] inBuffer;
			int inOffset;
			int needed = m_resampler.ResamplePrepare(outFrames, channels, out inBuffer, out inOffset);
			int got = ReadSource(needed, inBuffer, inOffset);
			int produced = m_resampler.ResampleOut(m_samples, 0, got, outFrames, channels);
			return WriteSamples(m_samples, 0, produced * channels, buffer, offset);
		}

		/// <summary>
		/// Drops what the resampler holds.
		/// </summary>
		public void ResetBuffer()
		{
			if (m_resampler != null)
			{
				m_resampler.Reset();
			}
		}

		public void Dispose()
		{
			m_sourceBuffer = null;
		}

		/// <summary>
		/// Reads up to frames source frames into target as float samples in the output channel
		/// count; returns the frames read.
		/// </summary>
		private int ReadSource(int frames, float[] target, int targetOffset)
		{
			WaveFormat format = m_source.WaveFormat;
			int bytes = frames * format.BlockAlign;
			if (m_sourceBuffer.Length < bytes)
			{
				m_sourceBuffer = new byte[bytes];
			}
			int read = m_source.Read(m_sourceBuffer, 0, bytes) / format.BlockAlign;
			int outChannels = m_outputFormat.Channels;
			int bytesPerSample = format.BitsPerSample / 8;
			bool isFloat = format.IsFloat();
			for (int frame = 0; frame < read; frame++)
			{
				int frameStart = frame * format.BlockAlign;
				for (int channel = 0; channel < outChannels; channel++)
				{
					float value;
					if (outChannels == 1 && format.Channels > 1)
					{
						value = 0;
						for (int c = 0; c < format.Channels; c++)
						{
							value += ToFloat(m_sourceBuffer, frameStart + c * bytesPerSample, format.BitsPerSample, isFloat);
						}
						value /= format.Channels;
					}
					else
					{
						value = ToFloat(m_sourceBuffer, frameStart + (channel % format.Channels) * bytesPerSample, format.BitsPerSample, isFloat);
					}
					target[targetOffset + frame * outChannels + channel] = value;
				}
			}
			return read;
		}

		private int WriteSamples(float[] samples, int start, int sampleCount, byte[] buffer, int offset)
		{
			int bytesPerSample = m_outputFormat.BitsPerSample / 8;
			bool isFloat = m_outputFormat.IsFloat();
			for (int i = 0; i < sampleCount; i++)
			{
				FromFloat(samples[start + i], buffer, offset + i * bytesPerSample, m_outputFormat.BitsPerSample, isFloat);
			}
			return sampleCount * bytesPerSample;
		}

		private static float ToFloat(byte[] data, int index, int bits, bool isFloat)
		{
			if (isFloat)
			{
				return BitConverter.ToSingle(data, index);
			}
			if (bits == 16)
			{
				return BitConverter.ToInt16(data, index) / 32768f;
			}
			if (bits == 24)
			{
				return ((data[index + 2] << 24) | (data[index + 1] << 16) | (data[index] << 8)) / 2147483648f;
			}
			throw new NotSupportedException(bits + "-bit PCM is not supported");
		}

		private static void FromFloat(float value, byte[] data, int index, int bits, bool isFloat)
		{
			if (isFloat)
			{
				Array.Copy(BitConverter.GetBytes(value), 0, data, index, 4);
				return;
			}
			value = Math.Max(-1f, Math.Min(1f, value));
			if (bits == 16)
			{
				short sample = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(value * 32768f)));
				data[index] = (byte)sample;
				data[index + 1] = (byte)(sample >> 8);
				return;
			}
			if (bits == 24)
			{
				int sample = (int)Math.Max(-8388608, Math.Min(8388607, Math.Round(value * 8388608f)));
				data[index] = (byte)sample;
				data[index + 1] = (byte)(sample >> 8);
				data[index + 2] = (byte)(sample >> 16);
				return;
			}
			throw new NotSupportedException(bits + "-bit PCM is not supported");
		}
	}
}
