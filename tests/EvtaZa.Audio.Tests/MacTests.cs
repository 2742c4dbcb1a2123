/*
 * Tests the macOS Core Audio managers against the native library libstandin.so, whose devices the
 * tests register and then inspect through P/Invoke. Covered here: capture that switches the device
 * rate while recording and restores it afterwards, playback from a provider that reads in short
 * pieces, default-device lookup, device and data-source selection, and four-character-code
 * conversion. A test must register its devices with standin_add_device before any manager opens
 * them. Private helper classes feed playback in small reads and expose the protected device
 * selection of BaseCoreAudioManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using EvtaZa.MacAudio;
using MonoMac.AudioUnit;
using Xunit;

namespace EvtaZa.Audio.Tests
{
	/// <summary>
	/// macOS capture, playback and device selection on the MonoMac and native stand-ins. Each test
	/// has its own device ids.
	/// </summary>
	public class MacTests
	{
		/// <summary>
		/// Registers device id with its nominal rate, the first acceptedCount entries of accepted
		/// as its allowed rates, and a four-character data source code; the selection test calls it
		/// again for an existing id to put the data source back.
		/// </summary>
		[DllImport("libstandin.so")]
		private static extern void standin_add_device(uint id, double nominalRate, double[] accepted, int acceptedCount, uint dataSource);

		/// <summary>
		/// Sets the ids that CoreAudioDevice.DefaultInputDevice and DefaultOutputDevice report.
		/// </summary>
		[DllImport("libstandin.so")]
		private static extern void standin_set_defaults(uint input, uint output);

		[DllImport("libstandin.so")]
		private static extern double standin_nominal_rate(uint id);

		[DllImport("libstandin.so")]
		private static extern uint standin_data_source(uint id);

		/// <summary>
		/// Returns the device id that the audio unit with this handle is bound to, which is how
		/// Selector.Device sees the effect of a selection.
		/// </summary>
		[DllImport("libstandin.so")]
		private static extern uint standin_unit_device(IntPtr unit);

		/// <summary>
		/// 16 kHz, 16-bit mono, shared by ShortReads and Selector.
		/// </summary>
		private static readonly WaveFormat Format = new WaveFormat(16000, 16, 1);

		/// <summary>
		/// Device 101 captures mono and device 102 stereo, each under its own id; minimumSkew is
		/// the lower bound checked on the last line.
		/// </summary>
		[Theory]
		[InlineData(101u, 1, 10)]
		[InlineData(102u, 2, -10)]
		public void CaptureSwitchesTheDeviceRateAndDeliversTheToneInPackets(uint device, int channels, int minimumSkew)
		{
			// The device sits at 8000 Hz but also accepts 48000, so the asserts on either side of
			// recording show the rate being raised for capture and restored on stop.
			standin_add_device(device, 8000, new[] { 8000d, 48000d }, 2, CoreAudioCommon.FOURCC("imic"));
			var format = new WaveFormat(16000, 16, channels);
			var packets = new List<byte[]>();
			int started = 0, skew = 0;
			using (var manager = new CIAudioInputManager(new CoreAudioDevice(EAudioDeviceType.EAudioDeviceType_Input, device), format))
			{
				IWaveIn waveIn = manager;
				// The handler runs off the test thread, so the list is locked here and in the
				// wait; only BytesRecorded bytes are copied because Buffer can be longer.
				waveIn.DataAvailable += (s, e) => { lock (packets) packets.Add(e.Buffer.Take(e.BytesRecorded).ToArray()); };
				waveIn.CaptureStarted += (s, e) => started++;
				waveIn.SkewCalcuated += (s, e) => skew = e.SkewMilliseconds;

				waveIn.StartRecording();
				Assert.Equal(48000, standin_nominal_rate(device));
				// Waits up to 5 s for six packets: the first plus the five checked below.
				Assert.True(SpinWait.SpinUntil(() => { lock (packets) return packets.Count >= 6; }, 5000));
				waveIn.StopRecording();
				Assert.Equal(8000, standin_nominal_rate(device));
			}

			// Every packet must be exactly 1280 bytes, including any delivered around
			// StopRecording.
			Assert.All(packets, p => Assert.Equal(1280, p.Length));
			// Packets two to six give 5 × 1280 = 6400 bytes; the first packet is left out of the
			// frequency check.
			byte[] joined = packets.Skip(1).Take(5).SelectMany(p => p).ToArray();
			// Channel c starts c * 2 bytes in.
			for (int c = 0; c < channels; c++)
			{
				// Frequency reads channel 0 at BlockAlign strides, so skipping c * 2 bytes
				// measures channel c, and the length is reduced to match.
				Assert.InRange(Tone.Frequency(joined.Skip(c * 2).ToArray(), joined.Length - c * 2, format), 990, 1010);
			}
			// CaptureStarted must fire once for the single StartRecording.
			Assert.Equal(1, started);
			// A 1280-byte packet holds 40 ms of mono or 20 ms of stereo: four or two 10 ms device
			// cycles fill the first one, and 30 ms are taken off.
			Assert.InRange(skew, minimumSkew, 2000);
		}

		[Fact]
		public void PlaybackRendersTheProviderBytesInOrderThenSilence()
		{
			standin_add_device(201, 48000, new[] { 48000d }, 1, CoreAudioCommon.FOURCC("ispk"));
			// Values cycle 1 to 251 and are never 0, so provider bytes cannot pass for the silence
			// checked afterwards (i = 250 gives 251, i = 251 gives 1).
			byte[] bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i % 251 + 1)).ToArray();
			using (var manager = new CIAudioOutputManager(new CoreAudioDevice(EAudioDeviceType.EAudioDeviceType_Output, 201), Format))
			{
				IWavePlayer player = manager;
				player.InitializePlayback(new ShortReads(bytes));
				player.Play();
				// Waits until at least 1000 bytes beyond the provider's 5000 have been rendered,
				// so there is a silent tail to check.
				Assert.True(SpinWait.SpinUntil(() => AudioUnit.Rendered(201).Length >= bytes.Length + 1000, 5000));
				player.Stop();
			}

			byte[] rendered = AudioUnit.Rendered(201);
			// The first 5000 rendered bytes must equal the provider's bytes in order, despite
			// 300-byte reads.
			Assert.Equal(bytes, rendered.Take(bytes.Length));
			// Once the provider returns 0, everything rendered must be zero.
			Assert.All(rendered.Skip(bytes.Length), b => Assert.Equal(0, b));
		}

		[Fact]
		public void DefaultsAndDeviceSelection()
		{
			uint imic = CoreAudioCommon.FOURCC("imic"), line = CoreAudioCommon.FOURCC("line");
			standin_add_device(301, 44100, new[] { 44100d }, 1, imic);
			standin_add_device(302, 48000, new[] { 48000d }, 1, CoreAudioCommon.FOURCC("ispk"));
			standin_add_device(303, 48000, new[] { 48000d }, 1, imic);
			standin_add_device(304, 48000, new[] { 48000d }, 1, imic);
			// Input default is 301 and output default is 302; 303 and 304 are only for selection.
			standin_set_defaults(301, 302);

			CoreAudioDevice input = CoreAudioDevice.DefaultInputDevice(), output = CoreAudioDevice.DefaultOutputDevice();
			Assert.Equal(301u, input.deviceID);
			// The default input carries the data source it was registered with; the output's is
			// also readable as a string.
			Assert.Equal(imic, input.dataSourceID);
			Assert.Equal(302u, output.deviceID);
			Assert.Equal("ispk", output.dataSource4CC);

			using (var selector = new Selector())
			{
				// The data source is overridden to line, which Select is expected to apply to
				// device 303.
				var chosen = new CoreAudioDevice(EAudioDeviceType.EAudioDeviceType_Input, 303) { dataSourceID = line };
				selector.Select(chosen);
				Assert.Equal(303u, selector.Device);
				Assert.Equal(line, standin_data_source(303));

				// Re-registering 303 puts its data source back to imic.
				standin_add_device(303, 48000, new[] { 48000d }, 1, imic);
				// Selecting the same device again leaves the source at imic, so the test expects
				// no reapplication when the unit is already on 303.
				selector.Select(chosen);
				Assert.Equal(imic, standin_data_source(303));

				// Another device with the same data source gets it too.
				selector.Select(new CoreAudioDevice(EAudioDeviceType.EAudioDeviceType_Input, 304) { dataSourceID = line });
				Assert.Equal(304u, selector.Device);
				Assert.Equal(line, standin_data_source(304));

				// A null device falls back to the default input, 301.
				selector.Select(null);
				Assert.Equal(301u, selector.Device);
			}
		}

		[Fact]
		public void FourCharacterCodesRoundTrip()
		{
			Assert.Equal(0x73737263u, CoreAudioCommon.FOURCC("ssrc"));
			// The code contains a trailing space, which must survive the conversion both ways.
			Assert.Equal("dIn ", CoreAudioCommon.ToFOURCC(CoreAudioCommon.FOURCC("dIn ")));
		}

		/// <summary>
		/// Gives its bytes at most 300 at a time, then nothing.
		/// </summary>
		private sealed class ShortReads : IWaveProvider
		{
			private readonly byte[] m_bytes;
			private int m_position;

			public ShortReads(byte[] bytes)
			{
				m_bytes = bytes;
			}

			public WaveFormat WaveFormat
			{
				get { return Format; }
			}

			public int Read(byte[] buffer, int offset, int count)
			{
				// Takes the smallest of the request, 300, and what is left; for example, at
				// position 4800 with count 512 it copies min(512, 300, 200) = 200, then 0 on every
				// later call.
				int read = Math.Min(Math.Min(count, 300), m_bytes.Length - m_position);
				Array.Copy(m_bytes, m_position, buffer, offset, read);
				m_position += read;
				return read;
			}
		}

		/// <summary>
		/// The device selection of BaseCoreAudioManager on an input-scope HAL unit.
		/// </summary>
		private sealed class Selector : BaseCoreAudioManager
		{
			/// <summary>
			/// Passes the "dIn " code and input scope to the base and creates the HAL output unit
			/// that SetToSelectedDevice binds and standin_unit_device reads.
			/// </summary>
			public Selector() : base(CoreAudioCommon.FOURCC("dIn "), CoreAudioCommon.kAudioDevicePropertyScopeInput, Format)
			{
				_audioUnit = new AudioUnit(AudioComponent.FindComponent(AudioTypeOutput.HAL));
			}

			public uint Device
			{
				get { return standin_unit_device(_audioUnit.Handle); }
			}

			public void Select(CoreAudioDevice device)
			{
				SetToSelectedDevice(device);
			}

			/// <summary>
			/// Start and stop do nothing, because only device selection is exercised.
			/// </summary>
			protected override void StartAudioUnit()
			{
			}

			protected override void StopAudioUnit()
			{
			}

			protected override void Dispose(bool disposing)
			{
				// The unit is created in the constructor, so it is disposed here before the base
				// cleanup runs.
				_audioUnit.Dispose();
				base.Dispose(disposing);
			}
		}
	}
}
