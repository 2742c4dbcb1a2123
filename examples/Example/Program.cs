using System;
using System.Linq;
using System.Threading;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using EvtaZa.CoreAudio.Capture;
using EvtaZa.CoreAudio.Devices;
using EvtaZa.CoreAudio.Interfaces;
using EvtaZa.CoreAudio.Render;
using EvtaZa.RalroRen;
using WindowsAudioStandIn;

namespace Example
{
	/// <summary>
	/// Lists the devices, plays a tone and captures from the defaults, on the stand-in Windows
	/// audio service that this program plugs in as a host would.
	/// </summary>
	public static class Program
	{
		public static int Main()
		{
			var system = new AudioSystem();
			Device speakers = system.AddDevice("{0.0.0.00000000}.{5f1c2c3e-0a7b-4f55-9a51-3a0e0c6b1a01}", EDataFlow.eRender, "Speakers (Stand-in Audio)", "Stand-in Audio");
			system.AddDevice("{0.0.1.00000000}.{5f1c2c3e-0a7b-4f55-9a51-3a0e0c6b1a02}", EDataFlow.eCapture, "Microphone (Stand-in Audio)", "Stand-in Audio");
			CoreDeviceClient.EnumeratorFactory = () => system;

			var client = new RalroRenCoreClient();
			client.Initialize();
			foreach (AudioDeviceInfo device in client.GetAllDevices())
			{
				Console.WriteLine("Device: {0} ({1}, {2})", device.Title, device.Flow, device.State);
			}
			AudioDeviceInfo render = client.GetDefaultRenderDevice();
			AudioDeviceInfo capture = client.GetDefaultCaptureDevice();
			Console.WriteLine("Default render device: " + render.Title);
			Console.WriteLine("Default capture device: " + capture.Title);

			var format = new WaveFormat(16000, 16, 1);
			var player = new WasapiOutEx(render, 20);
			var played = new ManualResetEvent(false);
			player.PlaybackStopped += (sender, e) => played.Set();
			player.InitializePlayback(new SineTone(format, 440, format.SampleRate / 2));
			player.Play();
			played.WaitOne(5000);
			Console.WriteLine("Bytes played: {0} ({1})", speakers.Rendered.Length, player.OutputWaveFormat.ToLabel());

			var recorder = new WasapiInEx(capture, 20, format);
			int captured = 0;
			float peak = 0;
			recorder.DataAvailable += (sender, e) =>
			{
				captured += e.BytesRecorded;
				for (int i = 0; i + 1 < e.BytesRecorded; i += 2)
				{
					peak = Math.Max(peak, Math.Abs(BitConverter.ToInt16(e.Buffer, i) / 32768f));
				}
			};
			recorder.StartRecording();
			Thread.Sleep(500);
			recorder.StopRecording();
			Console.WriteLine("Bytes captured: {0} ({1}), peak {2:0.00}", captured, recorder.WaveFormat.ToLabel(), peak);
			return speakers.Rendered.Length > 0 && captured > 0 ? 0 : 1;
		}

		/// <summary>
		/// A sine tone of a given length.
		/// </summary>
		private class SineTone : IWaveProvider
		{
			private readonly double m_frequency;
			private readonly int m_frames;
			private int m_position;

			public SineTone(WaveFormat format, double frequency, int frames)
			{
				WaveFormat = format;
				m_frequency = frequency;
				m_frames = frames;
			}

			public WaveFormat WaveFormat { get; private set; }

			public int Read(byte[] buffer, int offset, int count)
			{
				int frames = Math.Min(count / 2, m_frames - m_position);
				for (int i = 0; i < frames; i++, m_position++)
				{
					short sample = (short)(16000 * Math.Sin(2 * Math.PI * m_frequency * m_position / WaveFormat.SampleRate));
					buffer[offset + 2 * i] = (byte)sample;
					buffer[offset + 2 * i + 1] = (byte)(sample >> 8);
				}
				return frames * 2;
			}
		}
	}
}
