// Stand-in for the Windows Core Audio service: the device enumerator (IMMDeviceEnumerator) and the
// set of endpoints it knows, with methods that add and remove devices and change states, defaults
// and properties, calling the registered IMMNotificationClient as Windows would. A host plugs it in
// with CoreDeviceClient.EnumeratorFactory = () => audioSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaZa.CoreAudio.Interfaces;
using EvtaZa.CoreAudio.Structures;

namespace WindowsAudioStandIn
{
	public class AudioSystem : IMMDeviceEnumerator
	{
		/// <summary>HRESULT_FROM_WIN32(ERROR_NOT_FOUND)</summary>
		public const int E_NOTFOUND = unchecked((int)0x80070490);

		private readonly List<Device> m_devices = new List<Device>();
		private readonly Dictionary<Tuple<EDataFlow, ERole>, Device> m_defaults = new Dictionary<Tuple<EDataFlow, ERole>, Device>();
		private readonly List<IMMNotificationClient> m_clients = new List<IMMNotificationClient>();

		/// <summary>
		/// Adds an endpoint; the first active one of a flow becomes its default for every role.
		/// </summary>
		public Device AddDevice(string id, EDataFlow flow, string friendlyName, string interfaceName, uint state = Device.DEVICE_STATE_ACTIVE)
		{
			var device = new Device(id, flow, friendlyName, interfaceName, state);
			lock (m_devices)
			{
				m_devices.Add(device);
			}
			Notify(client => client.OnDeviceAdded(id));
			if (state == Device.DEVICE_STATE_ACTIVE && !m_defaults.Keys.Any(key => key.Item1 == flow))
			{
				foreach (ERole role in Enum.GetValues(typeof(ERole)))
				{
					m_defaults[Tuple.Create(flow, role)] = device;
				}
			}
			return device;
		}

		/// <summary>
		/// Removes an endpoint and any default that named it.
		/// </summary>
		public void RemoveDevice(string id)
		{
			Device device = Find(id);
			lock (m_devices)
			{
				m_devices.Remove(device);
			}
			foreach (var key in m_defaults.Where(pair => pair.Value == device).Select(pair => pair.Key).ToList())
			{
				m_defaults.Remove(key);
			}
			Notify(client => client.OnDeviceRemoved(id));
		}

		/// <summary>
		/// Changes the DEVICE_STATE_* of an endpoint.
		/// </summary>
		public void SetState(string id, uint state)
		{
			Find(id).State = state;
			Notify(client => client.OnDeviceStateChanged(id, state));
		}

		/// <summary>
		/// Makes an endpoint the default of its flow for a role.
		/// </summary>
		public void SetDefault(string id, ERole role)
		{
			Device device = Find(id);
			m_defaults[Tuple.Create(device.Flow, role)] = device;
			Notify(client => client.OnDefaultDeviceChanged(device.Flow, role, id));
		}

		/// <summary>
		/// Sets a string property of an endpoint.
		/// </summary>
		public void SetProperty(string id, PropertyKey key, string value)
		{
			Find(id).Properties[key] = value;
			Notify(client => client.OnPropertyValueChanged(id, key));
		}

		/// <summary>
		/// The endpoint with this id, or null.
		/// </summary>
		public Device Find(string id)
		{
			lock (m_devices)
			{
				return m_devices.FirstOrDefault(device => device.Id == id);
			}
		}

		private void Notify(Action<IMMNotificationClient> call)
		{
			IMMNotificationClient[] clients;
			lock (m_clients)
			{
				clients = m_clients.ToArray();
			}
			foreach (var client in clients)
			{
				call(client);
			}
		}

		public int EnumAudioEndpoints(EDataFlow dataFlow, uint stateMask, out IMMDeviceCollection devices)
		{
			lock (m_devices)
			{
				devices = new DeviceCollection(m_devices.Where(device => (dataFlow == EDataFlow.eAll || device.Flow == dataFlow) && (device.State & stateMask) != 0).ToList());
			}
			return 0;
		}

		public int GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role, out IMMDevice endpoint)
		{
			Device device;
			m_defaults.TryGetValue(Tuple.Create(dataFlow, role), out device);
			endpoint = device;
			return device == null ? E_NOTFOUND : 0;
		}

		public int GetDevice(string id, out IMMDevice device)
		{
			device = Find(id);
			return device == null ? E_NOTFOUND : 0;
		}

		public int RegisterEndpointNotificationCallback(IMMNotificationClient client)
		{
			lock (m_clients)
			{
				m_clients.Add(client);
			}
			return 0;
		}

		public int UnregisterEndpointNotificationCallback(IMMNotificationClient client)
		{
			lock (m_clients)
			{
				m_clients.Remove(client);
			}
			return 0;
		}
	}
}
