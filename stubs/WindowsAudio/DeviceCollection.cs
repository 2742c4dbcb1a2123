// Stand-in for the Windows Core Audio device collection (IMMDeviceCollection).
using System.Collections.Generic;
using EvtaZa.CoreAudio.Interfaces;

namespace WindowsAudioStandIn
{
	public class DeviceCollection : IMMDeviceCollection
	{
		/// <summary>E_INVALIDARG</summary>
		private const int E_INVALIDARG = unchecked((int)0x80070057);

		private readonly List<Device> m_devices;

		public DeviceCollection(List<Device> devices)
		{
			m_devices = devices;
		}

		public int GetCount(out uint count)
		{
			count = (uint)m_devices.Count;
			return 0;
		}

		public int Item(uint index, out IMMDevice device)
		{
			device = index < m_devices.Count ? m_devices[(int)index] : null;
			return device == null ? E_INVALIDARG : 0;
		}
	}
}
