using System;
using Curse.Logging;
using EvtaZa.Common;
using EvtaZa.Common.Interfaces;
using EvtaZa.RalroRen.Interfaces;
using EvtaZa.MediaFoundation;
using EvtaZa.CoreAudio.Capture;

namespace EvtaZa.RalroRen
{
    /// <summary>
    /// Wraps a capture device manager and converts its audio from the device format to the
    /// requested output format, in chunks sized by the latency.
    /// </summary>
    public class EvveNixCoreClient : IWaveIn, IDisposable
    {
        protected readonly LogCategory Logger;

        private readonly CoreCaptureManager m_deviceInitializer;
        private Common.Structures.WaveFormat m_sourceFormat;
        private Common.Structures.WaveFormat m_waveFormat;
        private BufferedWaveProvider m_waveBuffer;
        private MFResampler m_resampler;
        private int m_sourceBytesPerPeriod;
        private int m_resampleBytesPerPeriod;
        private byte[] m_resampleBuffer;

        public event EventHandler<CaptureStartedEventArgs> CaptureStarted;
        public event EventHandler<WaveInEventArgs> DataAvailable;
        public event EventHandler<SoundStoppedEventArgs> RecordingStopped;
        public event EventHandler<SkewCalcuatedEventArgs> SkewCalcuated;

        /// <summary>
        /// A null outputFormat keeps the output in the device's own format.
        /// </summary>
        public EvveNixCoreClient(String deviceID, Int32 latencyMilliseconds, Common.Structures.WaveFormat outputFormat = null)
        {
            Logger = new LogCategory("EvveNixCoreClient") { BetaLevel = Curse.Logging.LogLevel.Trace };

            Logger.Debug("Creating Capture Client", new { deviceID, latencyMilliseconds });

            // Initializer
            m_deviceInitializer = new CoreCaptureManager(deviceID, latencyMilliseconds);

            // If Initialize throws, the caller never receives an instance to dispose, so the
            // manager must be released here.
            try
            {
                // Set up controller.
                Initialize(latencyMilliseconds, outputFormat);
            }
            catch (Exception ex)
            {
                // Catch an exception while initializing so we can close the handles opened.
                Logger.Error(ex, "Failed to initialize capture.");

                // Dispose of the capture device
                m_deviceInitializer.Dispose();

                // Keep on throwing the exception we caught so we bubble up or trigger our own try/catch.
                throw;
            }
        }

        /// <summary>
        /// Target latency of device in milliseconds, may not always by accurate.
        /// </summary>
        public Int32 LatencyMilliseconds { get; private set; }

        /// <summary>
        /// Initialize the capture environment.
        /// </summary>
        /// <param name="latencyMilliseconds"></param>
        private void Initialize(Int32 latencyMilliseconds, Common.Structures.WaveFormat outputFormat = null)
        {
            // Configure latency
            LatencyMilliseconds = latencyMilliseconds;

            // Configure events
            m_deviceInitializer.CaptureStarted += m_deviceInitializer_CaptureStarted;
            // Dispose removes exactly these four handlers, so keep the two lists matching.
            m_deviceInitializer.SkewCalcuated += m_deviceInitializer_SkewCalcuated;
            m_deviceInitializer.RecordingStopped += m_deviceInitializer_RecordingStopped;
            m_deviceInitializer.DataAvailable += m_deviceInitializer_DataAvailable;

            // Get our native wave format..
            m_sourceFormat = m_deviceInitializer.WaveFormat;

            // Set up Wave Format
            m_waveFormat = outputFormat ?? m_deviceInitializer.WaveFormat;

            // Buffered bytes stay in the device format until the resampler reads them.
            m_waveBuffer = new BufferedWaveProvider(m_deviceInitializer.WaveFormat, 5) { DiscardOnBufferOverflow = true };

            // The bytes in one latency period. The division by 1000 truncates before the multiply:
            // 2 channels at 48000 Hz and 16 bits give 192 bytes per ms, so 3840 bytes at 20 ms.
            m_sourceBytesPerPeriod = (m_sourceFormat.Channels * m_sourceFormat.SampleRate * (m_sourceFormat.BitsPerSample / 8)) / 1000 * latencyMilliseconds;
            m_resampleBytesPerPeriod = (m_waveFormat.Channels * m_waveFormat.SampleRate * (m_waveFormat.BitsPerSample / 8)) / 1000 * latencyMilliseconds;

            Logger.Debug("Native Format " + m_sourceFormat.ToLabel());
            Logger.Debug("Converted Format " + m_waveFormat.ToLabel());

            // The third argument is one latency period of output bytes, taken from
            // AverageBytesPerSecond.
            m_resampler = new MFResampler(m_waveBuffer, m_waveFormat, m_waveFormat.AverageBytesPerSecond / 1000 * latencyMilliseconds);

            // Holds one second of audio in the output format.
            m_resampleBuffer = new byte[m_waveFormat.AverageBytesPerSecond];

            // Initialize capture device
            m_deviceInitializer.InitializeCaptureDevice();
        }

        private void m_deviceInitializer_DataAvailable(object sender, WaveInEventArgs e)
        {
            // buffer the captured audio
            m_waveBuffer.AddSamples(e.Buffer, 0, e.BytesRecorded);

            // Only whole latency periods are converted, and any partial period stays buffered for
            // the next callback. With 10000 buffered bytes and 3840-byte periods, two periods are
            // read, so twice m_resampleBytesPerPeriod.
            var byteCount = m_resampler.Read(m_resampleBuffer, 0, (m_waveBuffer.BufferedBytes / m_sourceBytesPerPeriod) * m_resampleBytesPerPeriod);

            // fire the captured raw data event
            if (DataAvailable != null && byteCount > 0)
                DataAvailable(this, new WaveInEventArgs(m_resampleBuffer, byteCount));
        }


        /// <summary>
        /// Event fired when Capture has been stopped.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_deviceInitializer_RecordingStopped(object sender, SoundStoppedEventArgs e)
        {
            if (RecordingStopped != null)
                RecordingStopped(this, e);
        }


        /// <summary>
        /// Event fired when Capture has been started.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_deviceInitializer_CaptureStarted(object sender, CaptureStartedEventArgs e)
        {
            if (CaptureStarted != null)
                CaptureStarted(this, e);
        }

        /// <summary>
        /// Event fired when the device has calculated its skew.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_deviceInitializer_SkewCalcuated(object sender, SkewCalcuatedEventArgs e)
        {
            if (SkewCalcuated != null)
                SkewCalcuated(this, e);
        }

        /// <summary>
        /// Access a pointer to our device we're using to control volume levels.
        /// </summary>
        public IVolumeController DeviceVolume
        {
            get { return m_deviceInitializer.DeviceVolume; }
        }

        /// <summary>
        /// Access our target WaveFormat we're going to request to use.
        /// </summary>
        public Common.Structures.WaveFormat WaveFormat
        {
            get
            {
                return m_waveFormat;
            }
            // Setting this changes only the manager. The buffer, resampler and byte counts set up
            // in Initialize stay as they were.
            set
            {
                m_deviceInitializer.WaveFormat = value;
            }
        }

        /// <summary>
        /// Start capturing.
        /// </summary>
        public void StartRecording()
        {
            m_deviceInitializer.StartRecording();
        }

        /// <summary>
        /// Stop Capturing.
        /// </summary>
        public void StopRecording()
        {
            m_deviceInitializer.StopRecording();
        }
        
        /// <summary>
        /// Has our device received additional data points?
        /// </summary>
        public Boolean DeviceIsActive
        {
            get { return m_deviceInitializer.DeviceIsActive; }
        }

        /// <summary>
        /// Property to test if device has faulted.
        /// </summary>
        public Boolean DeviceHasFaulted
        {
            get { return m_deviceInitializer.DeviceHasFaulted; }
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);           
        }

        /// <summary>
        /// The finalizer path releases nothing, so the manager is freed only through Dispose().
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                m_deviceInitializer.CaptureStarted -= m_deviceInitializer_CaptureStarted;
                m_deviceInitializer.SkewCalcuated -= m_deviceInitializer_SkewCalcuated;
                m_deviceInitializer.RecordingStopped -= m_deviceInitializer_RecordingStopped;
                m_deviceInitializer.DataAvailable -= m_deviceInitializer_DataAvailable;
                // Dispose of device initialzier.
                m_deviceInitializer.Dispose();
            }
        }

        ~EvveNixCoreClient()
        {
            Dispose(false);
        }
    }
}
