/*
 * Holds the device list and the default render and capture devices read at one moment; only this
 * assembly can set them.
 */
using System.Collections.Generic;
using EvtaZa.Common;

namespace EvtaZa.RalroRen {
	public class AudioMixerSnapshot
  {
      public List<AudioDeviceInfo> Devices { get; internal set; }
      public AudioDeviceInfo DefaultRenderDevice { get; internal set; }
      public AudioDeviceInfo DefaultCaptureDevice { get; internal set; }
  }
}
