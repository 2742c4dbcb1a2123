/*
 * Tests the mixer-based device client against libstandin.so, whose mixer table is global to the
 * process and is cleared by the constructor, which xUnit runs for every test. Tests register
 * mixers with a component type and a connection count. They choose which mixer ids waveOut and
 * waveIn map to, and these mappings drive the defaults. They can also make a named native call
 * fail with a given MMResult. Covered: device listing and filtering, defaults, polling that raises
 * DeviceDefaultChanged once per new default and survives failing polls, and exceptions that name
 * the failed call and result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using EvtaZa.AudioMixer;
using EvtaZa.Common;
using EvtaZa.RalroRen;
using EvtaZa.RalroRen.Structures;
using Xunit;

namespace EvtaZa.Audio.Tests
{
	// The mixer stand-in's state is global to the process: its tests stay in this one class.
	public class MixerTests
	{
		/// <summary>
		/// Component types passed to standin_mixer_add; the LineOut mixer is registered below but
		/// is expected not to appear in the device list.
		/// </summary>
		const uint Speakers = 4, LineOut = 2, WaveIn = 7;

		[DllImport("libstandin.so")] static extern void standin_mixer_reset();
		[DllImport("libstandin.so", CharSet = CharSet.Unicode)] static extern int standin_mixer_add(string name, uint componentType, uint connections);
		/// <summary>
		/// Makes the named call return result; passing null with NoError ends the failure.
		/// </summary>
		[DllImport("libstandin.so")] static extern void standin_mixer_fail(string call, MMResult result);
		/// <summary>
		/// Maps waveOut to a mixer id for the default render device; -1 leaves it unmapped.
		/// </summary>
		[DllImport("libstandin.so")] static extern void standin_waveout_set_mixer(int mixerId);
		[DllImport("libstandin.so")] static extern void standin_wavein_set_mixer(int mixerId);

		public MixerTests()
		{
			// Clears mixers, mappings and any injected failure so each test starts from an empty
			// table.
			standin_mixer_reset();
		}

		[Fact]
		public void ListsMixerDevicesAndDefaults()
		{
			// Returns the new mixer's id, which also appears as DeviceID (0, 1, 2 in order of
			// adding).
			int speakers = standin_mixer_add("Speakers (Stand-in Audio)", Speakers, 2);
			standin_mixer_add("Line Out", LineOut, 1);
			int microphone = standin_mixer_add("Microphone (Stand-in Audio)", WaveIn, 0);
			standin_waveout_set_mixer(speakers);
			standin_wavein_set_mixer(microphone);

			var client = new RalroRenMixerClientFactory().CreateCurseClient();
			try
			{
				// Line Out (id 1) is absent, the speakers with 2 connections read as Active, and
				// the microphone with 0 connections reads as Unplugged.
				Assert.Equal(new[]
				{
					"0 Render Speakers Active Speakers (Stand-in Audio)",
					"2 Capture Microphone Unplugged Microphone (Stand-in Audio)",
				}, client.GetAllDevices().Select(d => string.Join(" ", d.DeviceID, d.Flow, d.Kind, d.State, d.Title)));

				Assert.Equal("0", Assert.Single(client.GetAllRenderDevices()).DeviceID);
				Assert.Equal("2", Assert.Single(client.GetAllCaptureDevices()).DeviceID);
				Assert.Equal("0", Assert.Single(client.GetAllActiveDevices()).DeviceID);
				Assert.Equal("0", Assert.Single(client.GetActiveRenderDevices()).DeviceID);
				// The only capture device is unplugged, so no capture device is active.
				Assert.Empty(client.GetActiveCaptureDevices());

				Assert.Equal("Speakers (Stand-in Audio)", client.GetDefaultRenderDevice().Title);
				Assert.Equal("2", client.GetDefaultCaptureDevice().DeviceID);
				// With both mappings removed, both defaults become null.
				standin_waveout_set_mixer(-1);
				standin_wavein_set_mixer(-1);
				Assert.Null(client.GetDefaultRenderDevice());
				Assert.Null(client.GetDefaultCaptureDevice());
			}
			finally
			{
				client.DisposeClient();
			}
		}

		[Fact]
		public void PollingRaisesDefaultChangedOnceForNewDefault()
		{
			// Speakers A is the default before the client starts, so it must not raise an event.
			standin_waveout_set_mixer(standin_mixer_add("Speakers A", Speakers, 1));
			int second = standin_mixer_add("Speakers B", Speakers, 1);
			var raised = new List<ClientNotificationArgs>();
			var client = new RalroRenMixerClient();
			client.Initialize(100);
			client.DeviceDefaultChanged += (sender, args) => { lock (raised) raised.Add(args); };
			try
			{
				standin_waveout_set_mixer(second);
				// Waits up to 2.5 s (50 × 50 ms) for the first event, then 400 ms more so that a
				// duplicate would show up in Assert.Single.
				for (int i = 0; i < 50 && Count(raised) == 0; i++)
				{
					Thread.Sleep(50);
				}
				Thread.Sleep(400);
				var args = Assert.Single(raised);
				Assert.Equal("1", args.DeviceInfo.DeviceID);
				Assert.Equal("Speakers B", args.DeviceInfo.Title);
				Assert.Equal(DeviceFlow.Render, args.DeviceInfo.Flow);

				// Losing the default raises nothing.
				standin_waveout_set_mixer(-1);
				Thread.Sleep(400);
				Assert.Equal(1, Count(raised));

				// Polls that throw do not end the polling.
				standin_mixer_fail("mixerGetDevCapsW", MMResult.BadDeviceId);
				// mixerGetDevCapsW fails during about 300 ms of polls; after the failure is
				// cleared, returning to Speakers B must raise a second event, which shows polling
				// continued.
				Thread.Sleep(300);
				standin_mixer_fail(null, MMResult.NoError);
				standin_waveout_set_mixer(second);
				for (int i = 0; i < 50 && Count(raised) == 1; i++)
				{
					Thread.Sleep(50);
				}
				Assert.Equal(2, Count(raised));
			}
			finally
			{
				client.Dispose();
			}
		}

		[Fact]
		public void FailingCallThrowsNamingCallAndResult()
		{
			standin_mixer_add("Speakers", Speakers, 1);
			// Every mixerGetLineInfoW call fails from here on, so listing devices must throw.
			standin_mixer_fail("mixerGetLineInfoW", MMResult.MixerInvalidLine);
			var client = new RalroRenMixerClient();
			client.Initialize();

			var exception = Assert.Throws<AudioMixerException>(() => client.GetAllDevices());
			// The exception carries the native result, and its text names both the call and the
			// result.
			Assert.Equal(MMResult.MixerInvalidLine, exception.NativeAudioMixerResult);
			Assert.Contains("mixerGetLineInfoW", exception.ToString());
			Assert.Contains("MixerInvalidLine", exception.ToString());
		}

		static int Count(List<ClientNotificationArgs> raised)
		{
			// Locks because DeviceDefaultChanged adds to the list from the polling thread.
			lock (raised) return raised.Count;
		}
	}
}
