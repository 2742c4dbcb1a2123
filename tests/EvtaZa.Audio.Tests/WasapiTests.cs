/*
 * Tests the WASAPI render and capture wrappers against an in-process AudioSystem, which the static
 * CoreDeviceClient.EnumeratorFactory is pointed at, with a speakers and a microphone device added
 * for each test. Covered: playback in the device mix format, stopping at the end of the stream,
 * short provider reads, format fallback in CoreRenderManager, session volume kept across Stop and
 * Play, mute reporting, capture in whole periods converted to the requested format, and unknown
 * device ids. The collection attribute keeps tests in the "WindowsAudio" collection from running
 * in parallel, because the factory is shared static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using EvtaZa.CoreAudio.Capture;
using EvtaZa.CoreAudio.Devices;
using EvtaZa.CoreAudio.Interfaces;
using EvtaZa.CoreAudio.Render;
using WindowsAudioStandIn;
using Xunit;

namespace EvtaZa.Audio.Tests
{
	[Collection("WindowsAudio")]
	public class WasapiTests
	{
		private readonly AudioSystem m_system = new AudioSystem();
		private readonly Device m_speakers;
		private readonly Device m_microphone;
		private readonly WaveFormat m_voice = new WaveFormat(16000, 16, 1);

		public WasapiTests()
		{
			// Must be set before any wrapper is built so that its device lookups reach this test's
			// AudioSystem.
			CoreDeviceClient.EnumeratorFactory = () => m_system;
			m_speakers = m_system.AddDevice("speakers", EDataFlow.eRender, "Speakers", "Stand-in Audio");
			m_microphone = m_system.AddDevice("microphone", EDataFlow.eCapture, "Microphone", "Stand-in Audio");
		}

		private static AudioDeviceInfo Info(Device device)
		{
			// Only the id is filled in, which is what the wrappers use to find the device.
			return new AudioDeviceInfo { DeviceID = device.Id };
		}

		[Fact]
		public void WasapiOutPlaysTheToneInTheMixFormatAndStops()
		{
			var player = new WasapiOutEx(Info(m_speakers), 20);
			var stops = new List<SoundStoppedEventArgs>();
			var stopped = new ManualResetEvent(false);
			player.PlaybackStopped += (s, e) => { stops.Add(e); stopped.Set(); };
			player.InitializePlayback(new Tone(m_voice, 1000));
			player.Play();
			Thread.Sleep(300);
			player.Stop();

			Assert.Equal(PlaybackState.Stopped, player.PlaybackState);
			// PlaybackStopped is raised on the playback thread and may come just after Stop returns.
			Assert.True(stopped.WaitOne(5000));
			Assert.Null(Assert.Single(stops).Exception);
			var mix = m_speakers.MixFormat;
			byte[] played = m_speakers.Rendered.ToArray();
			// Requires more than 100 ms of audio in the mix format (a tenth of
			// AverageBytesPerSecond).
			Assert.True(played.Length > mix.AverageBytesPerSecond / 10);
			// Measured with the mix format, not m_voice, because the test expects the 16 kHz mono
			// tone to reach the device converted.
			Assert.InRange(Tone.Frequency(played, played.Length, mix), 990, 1010);

			var ending = new WasapiOutEx(Info(m_speakers), 20);
			var ended = new ManualResetEvent(false);
			ending.PlaybackStopped += (s, e) => ended.Set();
			// 1600 frames at 16 kHz is 100 ms; when the provider runs out, playback must stop on
			// its own within 2 s.
			ending.InitializePlayback(new Tone(m_voice, 1000, 1600));
			ending.Play();
			Assert.True(ended.WaitOne(2000));
			Assert.Equal(PlaybackState.Stopped, ending.PlaybackState);

			// A provider that gives 100 frames a read: only what it gave is played, in order.
			long before = m_speakers.Rendered.Length;
			var shortReads = new WasapiOutEx(Info(m_speakers), 20);
			var done = new ManualResetEvent(false);
			shortReads.PlaybackStopped += (s, e) => done.Set();
			// The tone is given in the mix format, so no conversion applies, in 4800 frames read
			// 100 at a time.
			shortReads.InitializePlayback(new Tone(mix, 1000, 4800, 100));
			shortReads.Play();
			Assert.True(done.WaitOne(3000));
			byte[] tone = new byte[4800 * mix.BlockAlign];
			// A fresh tone from frame 0 gives the reference bytes, since each sample depends only
			// on its frame index.
			new Tone(mix, 1000).Read(tone, 0, tone.Length);
			byte[] heard = m_speakers.Rendered.ToArray().Skip((int)before).ToArray();
			// At least half of the 4800 frames must be played, and what was played must be an
			// exact prefix.
			Assert.InRange(heard.Length, tone.Length / 2, tone.Length);
			Assert.Equal(tone.Take(heard.Length), heard);
		}

		[Fact]
		public void RenderManagerFallsBackToTheClosestMatchOrThrows()
		{
			var manager = new CoreRenderManager(m_speakers.Id, 20);
			manager.InitializePlayback(new Tone(new WaveFormat(48000, 16, 1), 1000));
			// A 48 kHz 16-bit mono request is expected to fall back to 32-bit stereo; the
			// WaveFormatExtensible form is expected to do the same.
			Assert.Equal(32, manager.OutputWaveFormat.BitsPerSample);
			Assert.Equal(2, manager.OutputWaveFormat.Channels);
			var extensible = new CoreRenderManager(m_speakers.Id, 20);
			extensible.InitializePlayback(new Tone(new WaveFormatExtensible(48000, 16, 1), 1000));
			Assert.Equal(32, extensible.OutputWaveFormat.BitsPerSample);

			// With the device refusing every format, initialization must throw
			// NotSupportedException.
			m_speakers.AcceptsFormats = false;
			var refused = new CoreRenderManager(m_speakers.Id, 20);
			Assert.Throws<NotSupportedException>(() => refused.InitializePlayback(new Tone(m_voice, 1000)));
		}

		[Fact]
		public void SessionVolumeSurvivesStopAndPlayAndMuteIsReported()
		{
			var player = new WasapiOutEx(Info(m_speakers), 20);
			player.InitializePlayback(new Tone(m_voice, 1000));
			player.Play();
			player.SessionVolume.Volume = 0.3f;
			player.Stop();
			// Session volume is reset from outside while stopped; the next Play must bring back
			// 0.3.
			m_speakers.Session.SetMasterVolume(1f, ref s_context);
			player.Play();
			Assert.Equal(0.3f, m_speakers.Session.Volume);
			Assert.False(((IWavePlayer)player).IsMuted);
			// Endpoint mute must be reported through IWavePlayer.IsMuted.
			m_speakers.Volume.Mute = true;
			Assert.True(((IWavePlayer)player).IsMuted);
			player.Stop();
		}

		private static Guid s_context;

		[Fact]
		public void WasapiInCapturesWholePeriodsInTheOutputFormat()
		{
			var recorder = new WasapiInEx(Info(m_microphone), 20, m_voice);
			int started = 0, skews = 0;
			var data = new List<byte[]>();
			var stopped = new ManualResetEvent(false);
			recorder.CaptureStarted += (s, e) => started++;
			recorder.SkewCalcuated += (s, e) => skews++;
			recorder.DataAvailable += (s, e) => data.Add(e.Buffer.Take(e.BytesRecorded).ToArray());
			recorder.RecordingStopped += (s, e) => stopped.Set();
			recorder.StartRecording();
			Thread.Sleep(400);
			recorder.StopRecording();

			Assert.True(stopped.WaitOne(1000));
			Assert.Equal(1, started);
			Assert.Equal(1, skews);
			Assert.Equal(16000, recorder.WaveFormat.SampleRate);
			Assert.Equal(1, recorder.WaveFormat.Channels);
			Assert.NotEmpty(data);
			// 640 bytes is 320 frames, or 20 ms at 16 kHz 16-bit mono, so every packet must hold
			// whole 20 ms blocks in the requested format.
			Assert.All(data, packet => Assert.Equal(0, packet.Length % 640));
			byte[] all = data.SelectMany(packet => packet).ToArray();
			Assert.InRange(Tone.Frequency(all, all.Length, m_voice), 990, 1010);

			// DeviceVolume must set the microphone endpoint's level.
			recorder.DeviceVolume.Volume = 0.2f;
			Assert.Equal(0.2f, m_microphone.Volume.Level);
		}

		[Fact]
		public void UnknownDeviceMakesTheConstructorsThrow()
		{
			var unknown = new AudioDeviceInfo { DeviceID = "no such device" };
			// Only that construction fails is checked, not the exception type.
			Assert.ThrowsAny<Exception>(() => new WasapiOutEx(unknown, 20));
			Assert.ThrowsAny<Exception>(() => new WasapiInEx(unknown, 20));
		}
	}
}
