// Stand-in for a Windows Core Audio endpoint (IMMDevice, IMMEndpoint), its property store
// (IPropertyStore) and its session manager (IAudioSessionManager). It keeps what its render
// clients played, and the peak of the last rendered period, for a test to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using EvtaZa.Common.Structures;
using EvtaZa.CoreAudio.Devices;
using EvtaZa.CoreAudio.Interfaces;
using EvtaZa.CoreAudio.Structures;

namespace WindowsAudioStandIn
{
	public class Device : IMMDevice, IMMEndpoint, IPropertyStore, IAudioSessionManager
	{
		public const uint DEVICE_STATE_ACTIVE = 0x1;
		/// <summary>E_NOINTERFACE</summary>
		private const int E_NOINTERFACE = unchecked((int)0x80004002);

		public Device(string id, EDataFlow flow, string friendlyName, string interfaceName, uint state)
		{
			Id = id;
			Flow = flow;
			State = state;
			Properties = new Dictionary<PropertyKey, string>
			{
				{ CoreDeviceClient.PKEY_Device_FriendlyName, friendlyName },
				{ CoreDeviceClient.PKEY_DeviceInterface_FriendlyName, interfaceName },
				{ CoreDeviceClient.PKEY_AudioEndpoint_GUID, Guid.NewGuid().ToString("B") },
				{ CoreDeviceClient.PKEY_PortPath, @"\\?\standin#" + interfaceName }
			};
			Volume = new EndpointVolume(this);
			Session = new Session();
			MixFormat = new WaveFormatExtensible(48000, 32, 2);
			AcceptsFormats = true;
			Rendered = new MemoryStream();
		}

		public string Id { get; private set; }
		public EDataFlow Flow { get; private set; }
		public uint State { get; set; }
		public Dictionary<PropertyKey, string> Properties { get; private set; }
		public EndpointVolume Volume { get; private set; }
		public Session Session { get; private set; }

		/// <summary>The shared-mode format of the audio engine.</summary>
		public WaveFormatExtensible MixFormat { get; set; }

		/// <summary>When false, the device takes no format and offers no closest match.</summary>
		public bool AcceptsFormats { get; set; }

		/// <summary>Everything played on the device, in the format its client was initialized with.</summary>
		public MemoryStream Rendered { get; private set; }

		/// <summary>The peak of the last rendered period.</summary>
		public float Peak { get; set; }

		public int Activate(ref Guid interfaceId, uint classContext, IntPtr activationParams, out object instance)
		{
			if (interfaceId == typeof(IAudioClient).GUID)
				instance = new AudioClient(this);
			else if (interfaceId == typeof(IAudioEndpointVolume).GUID || interfaceId == typeof(IAudioMeterInformation).GUID)
				instance = Volume;
			else if (interfaceId == typeof(IAudioSessionManager).GUID)
				instance = this;
			else
				instance = null;
			return instance == null ? E_NOINTERFACE : 0;
		}

		public int OpenPropertyStore(uint storageAccess, out IPropertyStore properties)
		{
			properties = this;
			return 0;
		}

		public int GetId(out string id)
		{
			id = Id;
			return 0;
		}

		public int GetState(out uint state)
		{
			state = State;
			return 0;
		}

		public int GetDataFlow(out EDataFlow dataFlow)
		{
			dataFlow = Flow;
			return 0;
		}

		public int GetCount(out int count)
		{
			count = Properties.Count;
			return 0;
		}

		public int GetAt(int index, out PropertyKey key)
		{
			key = new List<PropertyKey>(Properties.Keys)[index];
			return 0;
		}

		public int GetValue(ref PropertyKey key, out PropVariant value)
		{
			string text;
			value = new PropVariant();
			if (Properties.TryGetValue(key, out text))
			{
				value.vt = PropVariant.VT_LPWSTR;
				value.pointerValue = Marshal.StringToCoTaskMemUni(text);
			}
			return 0;
		}

		public int GetAudioSessionControl(Guid sessionId, uint streamFlags, out IAudioSessionControl sessionControl)
		{
			sessionControl = Session;
			return 0;
		}

		public int GetSimpleAudioVolume(Guid sessionId, uint streamFlags, out ISimpleAudioVolume audioVolume)
		{
			audioVolume = Session;
			return 0;
		}
	}
}
