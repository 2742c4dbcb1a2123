// Stand-in for MonoMac.AudioUnit.AudioUnit (the MonoMac binding) as a HAL output unit on a device
// of the native stand-in (stubs/native/mac.c), which holds the unit's current device and the
// device's nominal rate. Started, it runs a cycle every 10 ms: with input enabled on bus 1 it calls
// the input callback with 10 ms of frames at the device's rate, and Render gives a 1 kHz test tone
// at that rate; with output enabled on bus 0 it calls the render callback for 10 ms of frames in the
// bus-0 input format and keeps what was rendered, by device, for a test to read (Rendered).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using MonoMac.AudioToolbox;

namespace MonoMac.AudioUnit
{
	public class AudioUnit : IDisposable
	{
		private const double ToneFrequency = 1000;
		private const int Uninitialized = -10867, FormatNotSupported = -10868;
		private static readonly Dictionary<uint, MemoryStream> s_rendered = new Dictionary<uint, MemoryStream>();

		private readonly Dictionary<int, AudioStreamBasicDescription> _formats = new Dictionary<int, AudioStreamBasicDescription>();
		private readonly Dictionary<int, bool> _enabled = new Dictionary<int, bool>();
		private InputDelegate _input;
		private RenderDelegate _render;
		private bool _initialized;
		private volatile bool _running;
		private Thread _thread;
		private IntPtr _buffer;
		private int _bufferSize;
		private long _toneFrame;

		public AudioUnit(AudioComponent component)
		{
			Handle = Marshal.AllocHGlobal(1);
			_enabled[Key(AudioUnitScopeType.Output, 0)] = true;
		}

		public IntPtr Handle { get; private set; }

		public bool IsPlaying
		{
			get { return _running; }
		}

		/// <summary>The bytes rendered to a device so far (stand-in only).</summary>
		public static byte[] Rendered(uint deviceId)
		{
			lock (s_rendered)
			{
				MemoryStream stream;
				return s_rendered.TryGetValue(deviceId, out stream) ? stream.ToArray() : new byte[0];
			}
		}

		public AudioUnitStatus SetEnableIO(bool enableIO, AudioUnitScopeType scope, uint audioUnitElement = 0)
		{
			_enabled[Key(scope, audioUnitElement)] = enableIO;
			return AudioUnitStatus.NoError;
		}

		public AudioUnitStatus SetInputCallback(InputDelegate inputDelegate, AudioUnitScopeType scope = AudioUnitScopeType.Global, uint audioUnitElement = 0)
		{
			_input = inputDelegate;
			return AudioUnitStatus.NoError;
		}

		public AudioUnitStatus SetRenderCallback(RenderDelegate renderDelegate, AudioUnitScopeType scope = AudioUnitScopeType.Global, uint audioUnitElement = 0)
		{
			_render = renderDelegate;
			return AudioUnitStatus.NoError;
		}

		public AudioUnitStatus Initialize()
		{
			_initialized = true;
			return AudioUnitStatus.NoError;
		}

		public AudioUnitStatus Start()
		{
			if (!_initialized)
			{
				return (AudioUnitStatus)Uninitialized;
			}
			if (!_running)
			{
				_running = true;
				_thread = new Thread(Run) { IsBackground = true };
				_thread.Start();
			}
			return AudioUnitStatus.NoError;
		}

		/// <summary>Returns once no callback runs any more.</summary>
		public AudioUnitStatus Stop()
		{
			_running = false;
			if (_thread != null && _thread != Thread.CurrentThread)
			{
				_thread.Join();
			}
			return AudioUnitStatus.NoError;
		}

		public uint GetCurrentDevice(AudioUnitScopeType scope = AudioUnitScopeType.Global, uint audioUnitElement = 0)
		{
			return NativeStandIn.standin_unit_device(Handle);
		}

		/// <summary>
		/// The device side (bus 1 input, bus 0 output) and any format never set is the device's:
		/// 16-bit mono at its nominal rate.
		/// </summary>
		public AudioStreamBasicDescription GetAudioFormat(AudioUnitScopeType scope, uint audioUnitElement = 0)
		{
			AudioStreamBasicDescription format;
			bool deviceSide = (scope == AudioUnitScopeType.Input) == (audioUnitElement == 1);
			lock (_formats)
			{
				if (!deviceSide && _formats.TryGetValue(Key(scope, audioUnitElement), out format))
				{
					return format;
				}
			}
			return new AudioStreamBasicDescription
			{
				SampleRate = NativeStandIn.standin_nominal_rate(GetCurrentDevice()),
				Format = AudioFormatType.LinearPCM,
				FormatFlags = AudioFormatFlags.LinearPCMIsSignedInteger,
				BytesPerPacket = 2,
				FramesPerPacket = 1,
				BytesPerFrame = 2,
				ChannelsPerFrame = 1,
				BitsPerChannel = 16
			};
		}

		public AudioUnitStatus SetAudioFormat(AudioStreamBasicDescription audioFormat, AudioUnitScopeType scope, uint audioUnitElement = 0)
		{
			lock (_formats)
			{
				_formats[Key(scope, audioUnitElement)] = audioFormat;
			}
			return AudioUnitStatus.NoError;
		}

		/// <summary>
		/// Writes numberFrames frames of the test tone in the bus's output format into data, into
		/// the unit's own memory when data has none.
		/// </summary>
		public AudioUnitStatus Render(ref AudioUnitRenderActionFlags actionFlags, AudioTimeStamp timeStamp, uint busNumber, uint numberFrames, AudioBuffers data)
		{
			var format = GetAudioFormat(AudioUnitScopeType.Output, busNumber);
			if (format.BitsPerChannel != 16)
			{
				return (AudioUnitStatus)FormatNotSupported;
			}
			if (data[0].Data == IntPtr.Zero)
			{
				data.SetData(0, Buffer((int)numberFrames * format.BytesPerFrame), (int)numberFrames * format.BytesPerFrame);
			}
			int frames = Math.Min((int)numberFrames, data[0].DataByteSize / format.BytesPerFrame);
			double rate = NativeStandIn.standin_nominal_rate(GetCurrentDevice());
			var pcm = new short[frames * format.ChannelsPerFrame];
			for (int i = 0; i < pcm.Length; i++)
			{
				pcm[i] = (short)(16384 * Math.Sin(2 * Math.PI * ToneFrequency * (_toneFrame + i / format.ChannelsPerFrame) / rate));
			}
			_toneFrame += frames;
			Marshal.Copy(pcm, 0, data[0].Data, pcm.Length);
			data.SetData(0, data[0].Data, frames * format.BytesPerFrame);
			return AudioUnitStatus.NoError;
		}

		public void Dispose()
		{
			Stop();
			if (Handle != IntPtr.Zero)
			{
				NativeStandIn.standin_release(Handle);
				Marshal.FreeHGlobal(Handle);
				Marshal.FreeHGlobal(_buffer);
				Handle = IntPtr.Zero;
				_buffer = IntPtr.Zero;
			}
		}

		private static int Key(AudioUnitScopeType scope, uint element)
		{
			return (int)scope * 1000 + (int)element;
		}

		private bool IsEnabled(AudioUnitScopeType scope, uint element)
		{
			bool enabled;
			return _enabled.TryGetValue(Key(scope, element), out enabled) && enabled;
		}

		private IntPtr Buffer(int size)
		{
			if (size > _bufferSize)
			{
				_buffer = _buffer == IntPtr.Zero ? Marshal.AllocHGlobal(size) : Marshal.ReAllocHGlobal(_buffer, (IntPtr)size);
				_bufferSize = size;
			}
			return _buffer;
		}

		private void Run()
		{
			var clock = Stopwatch.StartNew();
			for (long cycle = 1; _running; cycle++)
			{
				int wait = (int)(cycle * 10 - clock.ElapsedMilliseconds);
				if (wait > 0)
				{
					Thread.Sleep(wait);
				}
				if (_running)
				{
					Cycle();
				}
			}
		}

		private void Cycle()
		{
			var timeStamp = new AudioTimeStamp();
			if (_input != null && IsEnabled(AudioUnitScopeType.Input, 1))
			{
				_input(0, timeStamp, 1, (uint)(NativeStandIn.standin_nominal_rate(GetCurrentDevice()) / 100), this);
			}
			if (_render != null && IsEnabled(AudioUnitScopeType.Output, 0))
			{
				var format = GetAudioFormat(AudioUnitScopeType.Input, 0);
				uint frames = (uint)(format.SampleRate / 100);
				int size = (int)frames * format.BytesPerFrame;
				var buffers = new AudioBuffers(1);
				buffers.SetData(0, Buffer(size), size);
				_render(0, timeStamp, 0, frames, buffers);
				var rendered = new byte[Math.Min(size, buffers[0].DataByteSize)];
				Marshal.Copy(buffers[0].Data, rendered, 0, rendered.Length);
				lock (s_rendered)
				{
					uint device = GetCurrentDevice();
					if (!s_rendered.ContainsKey(device))
					{
						s_rendered[device] = new MemoryStream();
					}
					s_rendered[device].Write(rendered, 0, rendered.Length);
				}
			}
		}
	}
}
