/*
 * Plays audio pulled from an IWaveProvider through a CoreAudio HAL output unit. The unit's render
 * callback asks Fill for each hardware buffer. Fill reads through Read, which first drains a
 * one-second circular buffer and then refills it from the provider in 100 ms chunks. When the
 * provider runs dry, the unread rest of the hardware buffer is left as zero bytes.
 * InitializePlayback must be called before Play, because the render callback reads from the
 * provider it stores.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using MonoMac.AudioToolbox;
using MonoMac.AudioUnit;
using MonoMac.Foundation;

namespace EvtaZa.MacAudio
{
    public sealed class CIAudioOutputManager : BaseCoreAudioManager, IWavePlayer
    {
        private readonly CircularBuffer _waveBuffer;
        private readonly byte[] _scratchBuffer;
        private EvtaZa.Common.Structures.WaveFormat _waveFormat;
        private IWaveProvider _waveProvider;

        /// <summary>
        /// Plays audio in format on device, or on the system default output when device is null.
        /// </summary>
        public CIAudioOutputManager(CoreAudioDevice device, EvtaZa.Common.Structures.WaveFormat format)
            : base(CoreAudioCommon.FOURCC("dOut"), CoreAudioCommon.kAudioDevicePropertyScopeOutput, format)
        {
            // Unlike the input manager, this sets the format and render callback before choosing
            // the device, and initializes the unit last.
            _audioUnit = new AudioUnit(AudioComponent.FindComponent(AudioTypeOutput.HAL));
            _audioStreamFormat = GetAudioStreamFormat();
            _audioUnit.SetAudioFormat(_audioStreamFormat, AudioUnitScopeType.Input, OutputBus);
            _audioUnit.SetRenderCallback(AudioUnitOutputRender, AudioUnitScopeType.Input, OutputBus);
            SetToSelectedDevice(device);
            _audioUnit.Initialize();

            // A second of audio, read from the provider 100 ms at a time.
            _waveBuffer = new CircularBuffer(format.AverageBytesPerSecond);
            // Example: 16 kHz 16-bit mono is 32000 bytes per second, giving a 3200-byte scratch
            // buffer.
            _scratchBuffer = new byte[format.AverageBytesPerSecond / 10];
        }

        #region IWavePlayer implementation

        void IWavePlayer.Play()
        {
            StartAudioUnit();
        }

        void IWavePlayer.Stop()
        {
            StopAudioUnit();
        }

        public void InitializePlayback(IWaveProvider provider)
        {
            _waveProvider = provider;
            _waveFormat = provider.WaveFormat;
        }

        public event EventHandler<SoundStoppedEventArgs> PlaybackStopped;

        public Boolean DeviceIsActive
        {
            get { return _isRunning; }
        }
        public Boolean DeviceHasFaulted
        {
            get { return false; }
        }

        public Boolean IsMuted
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Checks IsPlaying so that a repeated Play does not start the unit twice.
        /// </summary>
        protected override void StartAudioUnit()
        {
            if (!_audioUnit.IsPlaying)
            {
                _audioUnit.Start();
            }
            _isRunning = true;
        }

        protected override void StopAudioUnit()
        {
            if (_audioUnit.IsPlaying)
            {
                _audioUnit.Stop();
            }
            _isRunning = false;
        }

        /// <summary>
        /// Runs on the CoreAudio render thread; only the first buffer of the output bus is filled,
        /// and NoError is returned in every case.
        /// </summary>
        public AudioUnitStatus AudioUnitOutputRender(AudioUnitRenderActionFlags actionFlags, AudioTimeStamp timeStamp, uint busNumber, uint numberFrames, AudioBuffers data)
        {
            if (busNumber == OutputBus && data.Count > 0)
            {
                Fill(numberFrames, data[0]);
            }

            return AudioUnitStatus.NoError;
        }

        private Int32 ReadFromWaveProvider()
        {
            var read = _waveProvider.Read(_scratchBuffer, 0, _scratchBuffer.Length);
            if (read == 0)
            {
                return 0;
            }
            _waveBuffer.Write(_scratchBuffer, 0, read);

            return read;
        }

        /// <summary>
        /// Returns fewer than count bytes only when the provider returns 0. Example: asked for 1024
        /// bytes with 300 buffered, it takes those 300, reads one 100 ms chunk from the provider
        /// into the circular buffer, and takes the remaining 724.
        /// </summary>
        public Int32 Read(byte[] buffer, Int32 offset, Int32 count)
        {
            var read = 0;

            read += _waveBuffer.Read(buffer, offset, count);

            while (read < count)
            {
                var r = ReadFromWaveProvider();
                if (r == 0)
                {
                    read += _waveBuffer.Read(buffer, offset + read, count - read);
                    break;
                }
                read += _waveBuffer.Read(buffer, offset + read, count - read);
            }
            return read;
        }

        /// <summary>
        /// The byte count is the smaller of the buffer's capacity and numberFrames frames, so 512
        /// frames of 2 bytes each give 1024 bytes. buf is newly allocated, so any part that Read
        /// leaves unfilled is copied out as zeros.
        /// </summary>
        private void Fill(UInt32 numberFrames, AudioBuffer buffer)
        {
            var read = Math.Min(buffer.DataByteSize, (Int32)numberFrames * _audioStreamFormat.BytesPerFrame);
            
            var buf = new byte[read];

            Read(buf, 0, read);

            Marshal.Copy(buf, 0, buffer.Data, buf.Length);
        }

        /// <summary>
        /// A failure while stopping is logged, and base.Dispose still runs.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            try
            {
                StopAudioUnit();
                _audioUnit.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to dispose");
            }

            base.Dispose(disposing);
        }
    }
}
