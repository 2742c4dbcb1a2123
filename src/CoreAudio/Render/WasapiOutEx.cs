/*
 * Puts an MFResampler between the caller's provider and the base renderer. The resampler converts
 * the source to the device mix format before the base class negotiates and initializes. After a
 * stop, the resampler buffer is reset; on dispose, the resampler is released after the base class
 * has stopped playback.
 */
using EvtaZa.MediaFoundation;
using EvtaZa.Common;
using EvtaZa.Common.Structures;
using EvtaZa.Common.Interfaces;
using EvtaZa.CoreAudio.Interfaces;

namespace EvtaZa.CoreAudio.Render
{
	public class WasapiOutEx : CoreRenderManager, IAudioDeviceConsumer
	{
		private readonly AudioDeviceInfo deviceInfo;
		private IWaveProvider sourceProvider;
		private readonly int latency;
		private MFResampler resampler;
		public WasapiOutEx(AudioDeviceInfo deviceInfo, int latency)
			: base(deviceInfo.DeviceID, latency)
		{
			this.deviceInfo = deviceInfo;
			this.latency = latency;
		}
		public override void InitializePlayback(IWaveProvider waveProvider)
		{
			sourceProvider = waveProvider;
			// Integer division comes first: for example, 176400 bytes per second at 20 ms gives
			// 176 * 20 = 3520 bytes.
			int bufferBytes = sourceProvider.WaveFormat.AverageBytesPerSecond / 1000 * latency;
			WaveFormat mixFormat = AudioDevice.AudioClient.GetMixFormat();
			resampler = new MFResampler(sourceProvider, mixFormat, bufferBytes);
			Logger.Debug("Native Format " + mixFormat.ToLabel());
			Logger.Debug("Converted Format " + sourceProvider.WaveFormat.ToLabel());
			base.InitializePlayback(resampler);
		}
		public string DeviceID
		{
			get
			{
				return deviceInfo.DeviceID;
			}
		}
		public override void Dispose()
		{
			base.Dispose();
			if (resampler != null)
			{
				resampler.Dispose();
			}
		}
		public override void Stop()
		{
			base.Stop();
			if (resampler != null)
			{
				resampler.ResetBuffer();
			}
		}
	}
}
