/*
 * Tests the shared audio helpers one at a time, each building its own objects. The tests cover
 * reading a wave format back from unmanaged memory, wrap-around and overflow in a circular byte
 * buffer, and discard versus throw in a buffered provider. They also check Media Foundation
 * resampling in both directions, judged by output length and tone frequency, and a volume tracker
 * putting back the state it saved.
 */
using System;
using System.Runtime.InteropServices;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using EvtaZa.MediaFoundation;
using Xunit;

namespace EvtaZa.Audio.Tests
{
	public class CommonTests
	{
		[Fact]
		public void MarshalFromPtrReadsExtensibleFormat()
		{
			var written = new WaveFormatExtensible(48000, 32, 2);
			IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(written));
			try
			{
				Marshal.StructureToPtr(written, pointer, false);
				var read = Assert.IsType<WaveFormatExtensible>(WaveFormat.MarshalFromPtr(pointer));
				// A 32-bit stereo extensible format takes 40 bytes. BlockAlign is 2 channels × 4
				// bytes = 8, the byte rate is 48000 × 8 = 384000, and mask 3 is front left plus
				// front right.
				Assert.Equal(40, Marshal.SizeOf(written));
				Assert.Equal(48000, read.SampleRate);
				Assert.Equal(2, read.Channels);
				Assert.Equal(32, read.BitsPerSample);
				Assert.Equal(8, read.BlockAlign);
				Assert.Equal(384000, read.AverageBytesPerSecond);
				Assert.Equal(3, read.ChannelMask);
				Assert.Equal(WaveFormatExtensible.SubTypeIeeeFloat, read.SubFormat);

				// A plain 16-bit mono format is written over the same 40 bytes. MarshalFromPtr
				// must then return the plain type rather than the extensible one.
				Marshal.StructureToPtr(new WaveFormat(16000, 16, 1), pointer, false);
				Assert.IsNotType<WaveFormatExtensible>(WaveFormat.MarshalFromPtr(pointer));
			}
			finally
			{
				Marshal.FreeHGlobal(pointer);
			}
		}

		[Fact]
		public void CircularBufferKeepsOrderAcrossWrapAndRefusesOverflow()
		{
			var buffer = new CircularBuffer(8);
			var output = new byte[8];
			Assert.Equal(6, buffer.Write(new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6));
			Assert.Equal(4, buffer.Read(output, 0, 4));
			// Capacity 8: after writing 6 and reading 4, only 5 and 6 remain, leaving 6 bytes
			// free. Of these 7 bytes only 6 are taken and 13 is dropped.
			Assert.Equal(6, buffer.Write(new byte[] { 7, 8, 9, 10, 11, 12, 13 }, 0, 7));
			Assert.Equal(8, buffer.Count);
			Assert.Equal(8, buffer.Read(output, 0, 8));
			Assert.Equal(new byte[] { 5, 6, 7, 8, 9, 10, 11, 12 }, output);
			// Once the buffer is empty, a read returns 0 rather than blocking.
			Assert.Equal(0, buffer.Read(output, 0, 1));
		}

		[Fact]
		public void BufferedWaveProviderDiscardsOverflowAndReadsOnlyBuffered()
		{
			// The assertions show the buffer holds 8 bytes here. Of the 10 added, bytes 1 to 8
			// stay and 9 and 10 are discarded.
			var provider = new BufferedWaveProvider(new WaveFormat(8, 8, 1), 1) { DiscardOnBufferOverflow = true };
			provider.AddSamples(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, 0, 10);
			Assert.Equal(8, provider.BufferedBytes);
			var output = new byte[16];
			// Asking for 16 bytes returns only the 8 buffered ones, with no padding.
			Assert.Equal(8, provider.Read(output, 0, 16));
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new ArraySegment<byte>(output, 0, 8));

			var strict = new BufferedWaveProvider(new WaveFormat(8, 8, 1), 1);
			// Without DiscardOnBufferOverflow, 9 bytes into the same 8-byte buffer throw instead.
			Assert.Throws<InvalidOperationException>(() => strict.AddSamples(new byte[9], 0, 9));
		}

		[Fact]
		public void MFResamplerConvertsRateChannelsAndSampleFormatBothWays()
		{
			var floatStereo = new WaveFormatExtensible(48000, 32, 2);
			var pcmMono = new WaveFormat(16000, 16, 1);

			var down = new MFResampler(new Tone(floatStereo, 1000, 48000), pcmMono, 640);
			var downBytes = ReadAll(down, 640);
			// One second of 16 kHz 16-bit mono output is 32000 bytes. The range allows ±4 frames
			// (31992 to 32008), and 640 bytes is 20 ms of that output.
			Assert.InRange(downBytes.Length, (16000 - 4) * 2, (16000 + 4) * 2);
			Assert.InRange(Tone.Frequency(downBytes, downBytes.Length, pcmMono), 990, 1010);

			var up = new MFResampler(new Tone(pcmMono, 1000, 16000), floatStereo, 3840);
			var upBytes = ReadAll(up, 3840);
			// One second of 48 kHz float stereo output is 384000 bytes, give or take 12 frames of
			// 8 bytes. 3840 bytes is 10 ms of that output.
			Assert.InRange(upBytes.Length, (48000 - 12) * 8, (48000 + 12) * 8);
			Assert.InRange(Tone.Frequency(upBytes, upBytes.Length, floatStereo), 990, 1010);
		}

		/// <summary>
		/// Reads until the provider returns 0, so the source must end. A provider that never
		/// returns 0 would keep this loop running forever.
		/// </summary>
		private static byte[] ReadAll(IWaveProvider provider, int chunk)
		{
			var all = new System.IO.MemoryStream();
			var buffer = new byte[chunk];
			int read;
			while ((read = provider.Read(buffer, 0, chunk)) > 0)
			{
				all.Write(buffer, 0, read);
			}
			return all.ToArray();
		}

		[Fact]
		public void VolumeStateTrackerPutsBackWhatUnloadKept()
		{
			var controller = new FakeVolume { Volume = 0.3f, IsMuted = true };
			var tracker = new VolumeStateTracker(() => controller);
			tracker.Load();
			Assert.Equal(0.3f, controller.Volume);
			// Unload saves 0.3 and muted. The changes that follow stand in for another program
			// moving the controls, and the second Load must restore both values.
			tracker.Unload();
			controller.Volume = 1f;
			controller.IsMuted = false;
			tracker.Load();
			Assert.Equal(0.3f, controller.Volume);
			Assert.True(controller.IsMuted);
		}

		private class FakeVolume : IVolumeController
		{
			public float Volume { get; set; }
			public bool IsMuted { get; set; }
			public void Dispose() { }
		}
	}
}
