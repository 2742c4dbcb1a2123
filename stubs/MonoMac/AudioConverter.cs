// Stand-in for MonoMac.AudioToolbox.AudioConverter (the MonoMac binding): converts interleaved
// 16-bit signed integer PCM from one sample rate to another with NAudio's WdlResampler. Like
// Core Audio's converter it counts in packets, pulls its input through InputData, keeps input it
// did not use for the next call, and never reads or writes past a buffer's DataByteSize.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NAudio.Dsp;

namespace MonoMac.AudioToolbox
{
	public class AudioConverter : IDisposable
	{
		/// <summary>The converter's native handle; src/MacAudio reads it by reflection.</summary>
		private IntPtr handle;
		private readonly AudioStreamBasicDescription _output;
		private readonly WdlResampler _resampler = new WdlResampler();
		private float[] _samples = new float[0];
		/// <summary>Input samples supplied but not yet used; later calls use them first.</summary>
		private readonly Queue<short> _unused = new Queue<short>();

		private AudioConverter(AudioStreamBasicDescription sourceFormat, AudioStreamBasicDescription destinationFormat)
		{
			handle = Marshal.AllocHGlobal(1);
			CurrentInputStreamDescription = sourceFormat;
			_output = destinationFormat;
			_resampler.SetMode(true, 2, false);
			_resampler.SetFilterParms();
			_resampler.SetFeedMode(false);
			_resampler.SetRates(sourceFormat.SampleRate, destinationFormat.SampleRate);
		}

		/// <summary>Pulls the input of FillComplexBuffer.</summary>
		public event AudioConverterComplexInputData InputData;

		public AudioStreamBasicDescription CurrentInputStreamDescription { get; private set; }

		/// <summary>
		/// A converter between two 16-bit integer PCM formats of one channel count, else null.
		/// </summary>
		public static AudioConverter Create(AudioStreamBasicDescription sourceFormat, AudioStreamBasicDescription destinationFormat)
		{
			if (!IsPcm16(sourceFormat) || !IsPcm16(destinationFormat) || sourceFormat.ChannelsPerFrame != destinationFormat.ChannelsPerFrame)
			{
				return null;
			}
			return new AudioConverter(sourceFormat, destinationFormat);
		}

		/// <summary>
		/// Fills outputData's first buffer with up to outputDataPacketSize packets and sets
		/// outputDataPacketSize to the packets written.
		/// </summary>
		public AudioConverterError FillComplexBuffer(ref int outputDataPacketSize, AudioBuffers outputData, AudioStreamPacketDescription[] packetDescription)
		{
			int channels = _output.ChannelsPerFrame;
			int wanted = Math.Min(outputDataPacketSize, outputData[0].DataByteSize / _output.BytesPerPacket);
			float[] input;
			int inputOffset;
			int needed = _resampler.ResamplePrepare(wanted, channels, out input, out inputOffset);
			int have = 0;
			AudioConverterError error = AudioConverterError.None;
			while (have < needed && error == AudioConverterError.None)
			{
				if (_unused.Count == 0)
				{
					int packets = needed - have;
					var data = new AudioBuffers(1);
					AudioStreamPacketDescription[] descriptions = null;
					error = InputData(ref packets, data, ref descriptions);
					packets = Math.Min(packets, data[0].DataByteSize / CurrentInputStreamDescription.BytesPerPacket);
					if (packets <= 0)
					{
						break;
					}
					var pcm = new short[packets * channels];
					Marshal.Copy(data[0].Data, pcm, 0, pcm.Length);
					foreach (short sample in pcm)
					{
						_unused.Enqueue(sample);
					}
				}
				for (; have < needed && _unused.Count > 0; have++)
				{
					for (int c = 0; c < channels; c++)
					{
						input[inputOffset + have * channels + c] = _unused.Dequeue() / 32768f;
					}
				}
			}

			if (_samples.Length < wanted * channels)
			{
				_samples = new float[wanted * channels];
			}
			int produced = have > 0 ? _resampler.ResampleOut(_samples, 0, have, wanted, channels) : 0;
			var output = new short[produced * channels];
			for (int i = 0; i < output.Length; i++)
			{
				output[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(_samples[i] * 32768f)));
			}
			Marshal.Copy(output, 0, outputData[0].Data, output.Length);
			outputData.SetData(0, outputData[0].Data, produced * _output.BytesPerPacket);
			outputDataPacketSize = produced;
			return produced > 0 ? AudioConverterError.None : error;
		}

		public void Dispose()
		{
			if (handle != IntPtr.Zero)
			{
				NativeStandIn.standin_release(handle);
				Marshal.FreeHGlobal(handle);
				handle = IntPtr.Zero;
			}
		}

		private static bool IsPcm16(AudioStreamBasicDescription format)
		{
			return format.Format == AudioFormatType.LinearPCM && format.BitsPerChannel == 16
				&& (format.FormatFlags & AudioFormatFlags.LinearPCMIsSignedInteger) != 0 && format.FramesPerPacket == 1;
		}
	}
}
