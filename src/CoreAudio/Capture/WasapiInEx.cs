/*
 * Sets up a capture client for one audio device. The constructor passes the device's ID, the
 * latency and an optional output format to the base class, and keeps the device info so DeviceID
 * can be read back.
 */
namespace EvtaZa.CoreAudio.Capture
{
    using System;
    using CoreAudio.Interfaces;
    using EvtaZa.Common;

    public class WasapiInEx : RalroRen.EvveNixCoreClient, IAudioDeviceConsumer
    {

        /// <summary>
        /// Information on the device being opened.
        /// </summary>
        private readonly AudioDeviceInfo deviceInfo;

        /// <summary>
        /// deviceInfo must not be null, because its DeviceID is read while the base constructor's
        /// arguments are built.
        /// </summary>
        public WasapiInEx(AudioDeviceInfo deviceInfo, Int32 latency, Common.Structures.WaveFormat outputFormat = null)
            : base(deviceInfo.DeviceID, latency, outputFormat)
        {
            this.deviceInfo = deviceInfo;
        }

        public String DeviceID
        {
           get
            {
                return deviceInfo.DeviceID;
            }

        }
    }
}
