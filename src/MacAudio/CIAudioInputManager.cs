/*
 * Captures microphone audio through a CoreAudio HAL audio unit and delivers it, rate-converted, as
 * fixed 1280-byte packets. The unit's input callback copies each rendered buffer into a circular
 * capture buffer. A background monitor thread polls that buffer; once it holds enough device-rate
 * bytes for one output packet, the thread drives an AudioConverter whose input callback pulls from
 * the same buffer. Each converted packet goes to DataReady, which on the first packet after a
 * start computes the input skew and raises SkewCalcuated and CaptureStarted before DataAvailable.
 * Starting may raise a low hardware sample rate; the original rates are recorded and written back
 * by RestoreSampleRate on stop or dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.Common.Structures;
using MonoMac.AudioToolbox;
using MonoMac.AudioUnit;
using MonoMac.Foundation;

namespace EvtaZa.MacAudio
{
    public sealed class CIAudioInputManager : BaseCoreAudioManager, IWaveIn
    {
        /// <summary>
        /// Size of every packet handed to DataAvailable, in the converter's output format; the
        /// input thresholds scale it by the ratio of the delivered rate to the output rate.
        /// </summary>
        private const Int32 _downsampledOutputPacketSizeBytes = 1280;

        readonly Int32 _adjustInputSkewValue = 30;  //The delay (in milliseconds) between the SecondaryQueue and when the device comes online.  This is compensated for to determine the skew of the device input.
        /// <summary>
        /// Set by ResetRecordingTime at each start; the skew is measured from here to the first
        /// delivered packet.
        /// </summary>
        DateTime _deviceInitTimestamp;
        /// <summary>
        /// Stays null until the first packet after a start, and is replaced on the first packet of
        /// each later start; exposed as FirstWriteTimestamp.
        /// </summary>
        DateTime? _firstReadTimestamp = null;

        private AudioConverter _inputAudioConverter;
        /// <summary>
        /// Staging copy of each rendered buffer; it starts at one packet's size and grows to the
        /// largest buffer the callback has seen.
        /// </summary>
        private byte[] _bufferFromAudioUnit;
        private Thread _deviceMonitorThread;
        /// <summary>
        /// Controls the monitor loop; only Dispose clears it, and DeviceHasFaulted reports its
        /// inverse.
        /// </summary>
        private bool _inputDeviceMonitorThreadRunning;
        private readonly CircularBuffer _captureBuffer;
        /// <summary>
        /// Armed by StartAudioUnit and consumed by the first DataReady call after it.
        /// </summary>
        private bool _needToSetSkewValue;
        /// <summary>
        /// Unmanaged block last handed to the converter; it is owned here and freed when replaced
        /// or in Dispose.
        /// </summary>
        private IntPtr _converterInputBuffer;

        /// <summary>
        /// Captures from device, or from the system default input when device is null, and
        /// delivers audio in format in 1280-byte packets.
        /// </summary>
        public CIAudioInputManager(CoreAudioDevice device, EvtaZa.Common.Structures.WaveFormat format)
            : base(CoreAudioCommon.FOURCC("dIn "), CoreAudioCommon.kAudioDevicePropertyScopeInput, format)
        {
            // Input is enabled on the input bus and output disabled, so the HAL unit only records;
            // the device is chosen before formats are set and before the unit is initialized.
            _audioUnit = new AudioUnit(AudioComponent.FindComponent(AudioTypeOutput.HAL));
            _audioUnit.SetEnableIO(true, AudioUnitScopeType.Input, InputBus);
            _audioUnit.SetEnableIO(false, AudioUnitScopeType.Output, OutputBus);
            SetToSelectedDevice(device);

            _audioStreamFormat = GetAudioStreamFormat();
            // The format goes on the output scope of the input bus, which is where rendered input
            // appears.
            _audioUnit.SetAudioFormat(_audioStreamFormat, AudioUnitScopeType.Output, InputBus);
            _audioUnit.SetInputCallback(InputCallback, AudioUnitScopeType.Global, InputBus);
            _audioUnit.Initialize();

            // One second at the highest rate that UpdateInputDeviceSampleRate tries.
            _captureBuffer = new CircularBuffer(96000 * _audioStreamFormat.BytesPerFrame);
            _bufferFromAudioUnit = new byte[_downsampledOutputPacketSizeBytes];

            // Converts from whatever format the unit now delivers to _audioStreamFormat;
            // ResetConverter rebuilds it when the delivered rate changes.
            _inputAudioConverter = AudioConverter.Create(_audioUnit.GetAudioFormat(AudioUnitScopeType.Output, InputBus), _audioStreamFormat);
            _inputAudioConverter.InputData += new AudioConverterComplexInputData(AudioConverterProvideComplexData);
            SetDownsamplingQualityOnAudioConverter();

            WaveFormat = format;

            // The flag is set before the thread starts so that the loop's first check already sees
            // it.
            _inputDeviceMonitorThreadRunning = true;
            _deviceMonitorThread = new Thread(DownsampleMonitor) { IsBackground = true };
            _deviceMonitorThread.Start();
        }

        /// <summary>
        /// Restarts the skew reference clock; StartAudioUnit calls it on each start.
        /// </summary>
        public void ResetRecordingTime()
        {
            _deviceInitTimestamp = DateTime.UtcNow;
        }

        public DateTime? FirstWriteTimestamp
        {
            get { return _firstReadTimestamp; }
        }

        public event EventHandler<WaveInEventArgs> DataAvailable;
        public event EventHandler<SkewCalcuatedEventArgs> SkewCalcuated;
        public event EventHandler<SoundStoppedEventArgs> RecordingStopped;
        public event EventHandler<CaptureStartedEventArgs> CaptureStarted;

        /// <summary>
        /// Runs on the monitor thread. Example: if the first packet arrives 250 ms after
        /// ResetRecordingTime, the reported skew is 250 - 30 = 220 ms.
        /// </summary>
        private void DataReady(byte[] buffer, Int32 length)
        {
            //At this point, we are live, so we calculate the skew for the input device.
            if (_needToSetSkewValue)
            {
                _needToSetSkewValue = false;
                _firstReadTimestamp = DateTime.UtcNow;
                TimeSpan t = _firstReadTimestamp.Value.Subtract(_deviceInitTimestamp);

                Int32 skewMilliseconds = (Int32)t.TotalMilliseconds - _adjustInputSkewValue;
                Console.WriteLine("Input hardware skew: " + skewMilliseconds);
                if (SkewCalcuated != null)
                {
                    SkewCalcuated(this, new SkewCalcuatedEventArgs(skewMilliseconds));
                }

                if (CaptureStarted != null)
                    CaptureStarted(this, new CaptureStartedEventArgs());
            }

            // The delegate is copied to a local, so a handler removed on another thread between
            // the null check and the call cannot cause a null reference.
            EventHandler<WaveInEventArgs> available = DataAvailable;
            if (available != null)
            {
                available(this, new WaveInEventArgs(buffer, length));
            }
        }

        private void AudioSourceDisconnected(Exception ex, DateTime? bufferTimeoutTimestamp)
        {
            //Callback stuff
            EventHandler<SoundStoppedEventArgs> stopped = RecordingStopped;
            if (stopped != null)
            {
                stopped(this, new SoundStoppedEventArgs("Mac Microphone", ex, bufferTimeoutTimestamp));
            }
        }

        /// <summary>
        /// Both flags are cleared first so the monitor loop stops converting while resources are
        /// released. Any failure is logged and base.Dispose still runs, and the sample rates
        /// recorded by UpdateInputDeviceSampleRate are written back last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _isRunning = false;
            _inputDeviceMonitorThreadRunning = false;

            try
            {
                StopAudioUnit();
                _deviceMonitorThread.Abort();
                _audioUnit.Dispose();
                _inputAudioConverter.Dispose();
                // Freed only after the converter is disposed, since the converter may still read
                // the last block it was given.
                Marshal.FreeHGlobal(_converterInputBuffer);
                _converterInputBuffer = IntPtr.Zero;
                _inputAudioConverter.InputData -= new AudioConverterComplexInputData(AudioConverterProvideComplexData);
                RestoreSampleRate();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to dispose");
            }

            base.Dispose(disposing);
        }

        #region IWaveIn implementation
        public EvtaZa.Common.Structures.WaveFormat WaveFormat { get; set; }

        void IWaveIn.StartRecording()
        {
            StartAudioUnit();
        }

        /// <summary>
        /// Stopping also writes back any hardware rates that were changed at start, so a device is
        /// not left at the rate it was switched to.
        /// </summary>
        void IWaveIn.StopRecording()
        {
            StopAudioUnit();
            RestoreSampleRate();
        }

        Boolean IWaveIn.DeviceIsActive
        {
            get { return _isRunning; }
        }

        /// <summary>
        /// Reports true only once Dispose has stopped the monitor loop.
        /// </summary>
        Boolean IWaveIn.DeviceHasFaulted
        {
            get
            {
                return !_inputDeviceMonitorThreadRunning;   //Tracking is CoreAudio platform is currently not performed.  We just want to handle the audio stream being stopped for some reason.
            }
        }
        #endregion

        /// <summary>
        /// Order matters: the rate is settled and the converter rebuilt before the skew flag is
        /// armed and the unit started, so the first callback already uses the final format.
        /// </summary>
        protected override void StartAudioUnit()
        {
            ResetRecordingTime();
            SetSampleRate();
            _isRunning = true;
            _needToSetSkewValue = true;
            _audioUnit.Start();
        }

        protected override void StopAudioUnit()
        {
            _audioUnit.Stop();
            _isRunning = false;
        }

        /// <summary>
        /// Runs on the CoreAudio callback thread on each hardware cycle. A render error is passed
        /// back to the unit unchanged, while any exception is only printed and NoError returned, so
        /// the callback keeps firing. The bytes only go into the capture buffer here; conversion
        /// happens on the monitor thread.
        /// </summary>
        public AudioUnitStatus InputCallback(AudioUnitRenderActionFlags actionFlags, AudioTimeStamp timeStamp, uint busNumber, uint numberFrames, MonoMac.AudioUnit.AudioUnit audioUnit)
        {
            // A single buffer for the bus, disposed in finally on every path.
            AudioBuffers buffers = new AudioBuffers(1);
            try
            {
                AudioUnitStatus err = audioUnit.Render(ref actionFlags, timeStamp, busNumber, numberFrames, buffers);

                if (err != AudioUnitStatus.NoError)
                {
                    return err;
                }
                else
                {
                    //0x4 is 'kAudioUnitErr_CannotDoInCurrentContext', I think this is what we get during a transition between the input device, however the input callback still fires (expected).

                    //Copying the buffer here and handing off as soon as possible to prevent buffer overrun and audio artifacts.
                    var newDataBufferSize = buffers[0].DataByteSize;
                    
                    // The buffer only ever grows, so after the first large buffer no more
                    // allocation happens here.
                    if (newDataBufferSize > _bufferFromAudioUnit.Length)
                    {
                        Array.Resize(ref _bufferFromAudioUnit, newDataBufferSize);
                    }

                    Marshal.Copy(buffers[0].Data, _bufferFromAudioUnit, 0, newDataBufferSize);

                    _captureBuffer.Write(_bufferFromAudioUnit, 0, newDataBufferSize);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                buffers.Dispose();
            }

            return AudioUnitStatus.NoError;
        }

        /// <summary>
        /// Reads the hardware-side rate of the input bus; only a rate below 44100 that differs from
        /// the wanted rate triggers an attempt to change the device. The resulting rate is copied
        /// onto the output side of the input bus, so the unit hands over data at the hardware rate
        /// and only the converter changes rate. Example: a device at 8000 Hz with a 16000 Hz target
        /// is asked for 48000 first.
        /// </summary>
        public void SetSampleRate()
        {
            var currentSampleRate = _audioUnit.GetAudioFormat(AudioUnitScopeType.Input, InputBus).SampleRate;

            if (currentSampleRate < 44100f && currentSampleRate != _format.SampleRate)
            {
                UpdateInputDeviceSampleRate();
                currentSampleRate = _audioUnit.GetAudioFormat(AudioUnitScopeType.Input, InputBus).SampleRate;
            }

            var audioStreamFormat = _audioStreamFormat;
            audioStreamFormat.SampleRate = currentSampleRate;
            _audioUnit.SetAudioFormat(audioStreamFormat, AudioUnitScopeType.Output, InputBus);

            // Rebuilds the converter only if the delivered rate changed.
            ResetConverter();
        }

        /// <summary>
        /// Reads the device's nominal rate through the HAL property API. Unless that rate already
        /// equals the target, 44100 or 48000, it records the original and tries 48000, 44100, the
        /// target rate and 96000 in that order, stopping at the first that succeeds. The device is
        /// recorded before any attempt, so RestoreSampleRate writes the original back even if every
        /// attempt failed.
        /// </summary>
        private void UpdateInputDeviceSampleRate()
        {
            IntPtr mAddress = IntPtr.Zero;
            Double originalSampleRate = 0.0;
            var propsize = (UInt32)sizeof(Double);

            try
            {
                UInt32 inputDeviceID = _audioUnit.GetCurrentDevice(AudioUnitScopeType.Input, InputBus);
                AudioObjectPropertyAddress pAddress;
                pAddress.mSelector = AudioDevice.kAudioDevicePropertyNominalSampleRate;
                pAddress.mScope = CoreAudioCommon.kAudioObjectPropertyScopeInput;
                pAddress.mElement = CoreAudioCommon.kAudioObjectPropertyElementMaster;

                // The property address is marshalled into unmanaged memory, which finally frees on
                // every path.
                mAddress = Marshal.AllocHGlobal(Marshal.SizeOf(pAddress));
                if (mAddress != IntPtr.Zero)
                {
                    Marshal.StructureToPtr(pAddress, mAddress, false);

                    //We could technically go down to 8000, but we'd have to guess at the sample rate in the packets.
                    //Since no apps do this, we're saying we'll only support 16khz or better.  0.000625 seconds (1/1600) is our resolution of time in packets.

                    int ret = AudioObjectGetPropertyData(inputDeviceID, mAddress, 0, IntPtr.Zero, ref propsize, out originalSampleRate);
                    Logger.Info("Current audio input device sample rate: " + originalSampleRate);

                    if (ret != 0)
                    {
                        Logger.Info("Getting audio input device sample rate returned an error: " + CoreAudioCommon.ToFOURCC((uint)ret));
                    }

                    // A rate that could not be read is left alone, so no bogus rate is recorded.
                    if (ret == 0 && originalSampleRate != _format.SampleRate && originalSampleRate != 44100d && originalSampleRate != 48000d)
                    {
                        // Created on the first device that needs restoring; RestoreSampleRate uses
                        // the same list.
                        if (DevicesToReset == null)
                            DevicesToReset = new List<DeviceToReset>();

                        DevicesToReset.Add(new DeviceToReset(inputDeviceID, originalSampleRate));

                        double value = 48000;
                        AudioUnitStatus err = AudioObjectSetPropertyData(inputDeviceID, mAddress, 0, IntPtr.Zero, propsize, ref value);

                        if (err != AudioUnitStatus.NoError)
                        {
                            Logger.Warn("Setting audio input device sample rate to 48kHz returned an error: " + CoreAudioCommon.ToFOURCC((uint)err));

                            value = 44100;
                            err = AudioObjectSetPropertyData(inputDeviceID, mAddress, 0, IntPtr.Zero, propsize, ref value);

                            if (err != AudioUnitStatus.NoError)
                            {
                                Logger.Warn("Setting audio input device sample rate to 44.1kHz returned an error: " + CoreAudioCommon.ToFOURCC((uint)err));

                                value = _format.SampleRate;
                                err = AudioObjectSetPropertyData(inputDeviceID, mAddress, 0, IntPtr.Zero, propsize, ref value);

                                if (err != AudioUnitStatus.NoError)
                                {
                                    Logger.Warn("Setting audio input device sample rate to 16kHz returned an error: " + CoreAudioCommon.ToFOURCC((uint)err));

                                    value = 96000;
                                    err = AudioObjectSetPropertyData(inputDeviceID, mAddress, 0, IntPtr.Zero, propsize, ref value);

                                    if (err != AudioUnitStatus.NoError)
                                    {
                                        Logger.Warn("Setting audio input device sample rate to 96kHz returned an error: " + CoreAudioCommon.ToFOURCC((uint)err));
                                        Logger.Error("Could not set the audio input device to a valid sample rate! Current sample rate is: " + originalSampleRate);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            finally
            {
                Marshal.FreeHGlobal(mAddress);
            }
        }

        /// <summary>
        /// Writes each recorded original rate back. Entries that succeed are marked by zeroing
        /// their rate and removed after the loop, since the list cannot change while it is
        /// enumerated. Entries that failed stay for the next call from StopRecording or Dispose.
        /// </summary>
        private void RestoreSampleRate()
        {
            IntPtr mAddress = IntPtr.Zero;
            var propsize = (UInt32)sizeof(Double);

            try
            {
                if (DevicesToReset != null)
                {
                    foreach (var device in DevicesToReset)
                    {
                        var inputDeviceID = device.DeviceID;
                        var originalSampleRate = device.OriginalSampleRate;

                        AudioObjectPropertyAddress pAddress;
                        pAddress.mSelector = AudioDevice.kAudioDevicePropertyNominalSampleRate;
                        pAddress.mScope = CoreAudioCommon.kAudioObjectPropertyScopeInput;
                        pAddress.mElement = CoreAudioCommon.kAudioObjectPropertyElementMaster;

                        // The previous device's block is freed first; finally frees the last one.
                        Marshal.FreeHGlobal(mAddress);
                        mAddress = Marshal.AllocHGlobal(Marshal.SizeOf(pAddress));
                        if (mAddress != IntPtr.Zero)
                        {
                            Marshal.StructureToPtr(pAddress, mAddress, false);

                            var err = AudioObjectSetPropertyData(inputDeviceID, mAddress, 0, IntPtr.Zero, propsize, ref originalSampleRate);

                            if (err != AudioUnitStatus.NoError)
                            {
                                Logger.Warn("Resetting original audio input device sample rate returned an error: " + CoreAudioCommon.ToFOURCC((uint)err));
                            }
                            else
                            {
                                device.OriginalSampleRate = 0;
                            }
                        }
                    }

                    DevicesToReset.RemoveAll(d => d.OriginalSampleRate == 0);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            finally
            {
                Marshal.FreeHGlobal(mAddress);
            }
        }

        [DllImport(Constants.AudioToolboxLibrary)]
        static extern AudioConverterError AudioConverterSetProperty(IntPtr inAudioConverter, uint inPropertyID, int inPropertyDataSize, ref uint inPropertyData);

        /// <summary>
        /// Sets a 32-bit converter property by calling the native function directly with the
        /// converter's unmanaged handle; a failure is logged, not thrown.
        /// </summary>
        private void AudioConverterSetProperty(AudioConverter converter, uint propertyId, uint value)
        {
            // Depends on the binding keeping a non-public field named "handle". If the name
            // changes, handleField is null and the call throws.
            FieldInfo handleField = typeof(AudioConverter).GetField("handle", BindingFlags.NonPublic | BindingFlags.Instance);
            IntPtr handle = (IntPtr)handleField.GetValue(converter);

            // 4 is the byte size of the uint passed by reference.
            AudioConverterError errorCode = AudioConverterSetProperty(handle, propertyId, 4, ref value);

            if (errorCode != AudioConverterError.None)
            {
                Logger.Error("Error: " + errorCode + ". Could not set AudioConverter property " + CoreAudioCommon.ToFOURCC(propertyId));
            }
        }

        /// <summary>
        /// Compares the converter's input rate with the rate the unit now delivers. On a change,
        /// the converter is rebuilt with the same input handler and quality, and bytes already
        /// captured for the old converter are dropped from the capture buffer.
        /// </summary>
        public void ResetConverter()
        {
            if (_inputAudioConverter != null)
            {
                var currentInputStreamDescription = _inputAudioConverter.CurrentInputStreamDescription;

                if (currentInputStreamDescription.SampleRate != _audioUnit.GetAudioFormat(AudioUnitScopeType.Output, InputBus).SampleRate)
                {
                    _inputAudioConverter.Dispose();
                    _inputAudioConverter = AudioConverter.Create(_audioUnit.GetAudioFormat(AudioUnitScopeType.Output, InputBus), _audioStreamFormat);
                    _inputAudioConverter.InputData += new AudioConverterComplexInputData(AudioConverterProvideComplexData);
                    SetDownsamplingQualityOnAudioConverter();

                    _captureBuffer.Reset();
                }
            }
        }

        /// <summary>
        /// Both branches pass the same algorithm value; only the quality differs, 127 for input
        /// above 44100 Hz and 64 at or below it.
        /// </summary>
        private void SetDownsamplingQualityOnAudioConverter()
        {
            uint srcPropertyId = CoreAudioCommon.FOURCC("srca");
            uint qualityPropertyId = CoreAudioCommon.FOURCC("srcq");

            if (_inputAudioConverter.CurrentInputStreamDescription.SampleRate > 44100)
            {
                AudioConverterSetProperty(_inputAudioConverter, srcPropertyId, CoreAudioCommon.FOURCC("norm"));
                AudioConverterSetProperty(_inputAudioConverter, qualityPropertyId, 127);
            }
            else
            {
                AudioConverterSetProperty(_inputAudioConverter, srcPropertyId, CoreAudioCommon.FOURCC("norm"));
                AudioConverterSetProperty(_inputAudioConverter, qualityPropertyId, 64);
            }
        }

        /// <summary>
        /// Polls every 2 ms while capturing and every second while stopped, until Dispose clears
        /// the flag. The threshold is one output packet in delivered-rate bytes: with the unit
        /// delivering 48000 Hz and a 16000 Hz output format, it is 1280 * 3 = 3840 bytes. At most
        /// one packet is converted per poll.
        /// </summary>
        [Export("DownsampleMonitor")]
        void DownsampleMonitor()
        {
            Double sleepTime = 0.002;

            while (_inputDeviceMonitorThreadRunning)
            {
                // We sleep for a short time, then check if there is data available to be converted and output.

                NSThread.SleepFor(sleepTime);
                if (_isRunning)
                {
                    var downsampledCaptureBufferThreshold = _downsampledOutputPacketSizeBytes * (_audioUnit.GetAudioFormat(AudioUnitScopeType.Output, InputBus).SampleRate / _audioStreamFormat.SampleRate);
                    if (_captureBuffer.Count >= downsampledCaptureBufferThreshold)
                    {
                        ConvertAndReturnData();
                    }
                    sleepTime = 0.002;
                }
                else
                {
                    sleepTime = 1;
                }
            }
        }

        /// <summary>
        /// Asks the converter for one 1280-byte packet into an unmanaged buffer; the converter
        /// pulls its input through AudioConverterProvideComplexData. outputPacketSize is updated to
        /// the amount produced, and only a non-zero result is delivered.
        /// </summary>
        [Export("SendDownsampledAudioBuffer")]
        void ConvertAndReturnData()
        {
            var outputPacketSize = _downsampledOutputPacketSizeBytes;

            var audioBuffers = new AudioBuffers(1);
            var outputPtr = Marshal.AllocHGlobal(outputPacketSize);
            var bufferWithData = new byte[outputPacketSize];

            // Copying a new zeroed array makes the output buffer start as zero bytes rather than
            // leftover memory.
            Marshal.Copy(bufferWithData, 0, outputPtr, outputPacketSize);

            audioBuffers.SetData(0, outputPtr, outputPacketSize);

            var err = _inputAudioConverter.FillComplexBuffer(ref outputPacketSize, audioBuffers, null);

            if (outputPacketSize > 0)
            {
                //Device is up and running, handling callback
                var retBuffer = new byte[_downsampledOutputPacketSizeBytes];
                Marshal.Copy(audioBuffers[0].Data, retBuffer, 0, _downsampledOutputPacketSizeBytes);
                DataReady(retBuffer, retBuffer.Length);
            }
            Marshal.FreeHGlobal(outputPtr);
            audioBuffers.Dispose();
        }

        /// <summary>
        /// Called by the converter from within FillComplexBuffer. The requested count is used as a
        /// byte count and raised to at least one packet's worth of delivered-rate bytes (3840 in
        /// the 48000-to-16000 example). If the capture buffer holds that many bytes, they are
        /// copied to a fresh unmanaged block handed to the converter; otherwise an empty buffer and
        /// InvalidOutputSize end the fill without data.
        /// </summary>
        private AudioConverterError AudioConverterProvideComplexData(ref int numberDataPackets, AudioBuffers data, ref AudioStreamPacketDescription[] dataPacketDescription)
        {
            //Make sure we don't have a buffer underrun below first.
            if (numberDataPackets < _downsampledOutputPacketSizeBytes * (_audioUnit.GetAudioFormat(AudioUnitScopeType.Output, InputBus).SampleRate / _audioStreamFormat.SampleRate))
            {
                numberDataPackets = (Int32)(_downsampledOutputPacketSizeBytes * (_audioUnit.GetAudioFormat(AudioUnitScopeType.Output, InputBus).SampleRate / _audioStreamFormat.SampleRate));
            }

            if (numberDataPackets != 0 && _captureBuffer.Count >= numberDataPackets)
            {
                int byteSize = numberDataPackets;
                var buffer = Marshal.AllocHGlobal(byteSize);

                var managedBuffer = new byte[numberDataPackets];

                var read = _captureBuffer.Read(managedBuffer, 0, numberDataPackets);

                Marshal.Copy(managedBuffer, 0, buffer, byteSize);

                data.Dispose();
                data.SetData(0, buffer, byteSize);
                // Tells the converter how many bytes were actually read.
                numberDataPackets = read;

                // The converter may read the buffer on a later FillComplexBuffer; it is freed on
                // the next call, or in Dispose once the converter is disposed.
                Marshal.FreeHGlobal(_converterInputBuffer);
                _converterInputBuffer = buffer;

                return AudioConverterError.None;
            }
            else
            {
                data.SetData(0, IntPtr.Zero, 0);
                return AudioConverterError.InvalidOutputSize;
            }
        }

    }
}
