using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using EvtaZa.Common;
using EvtaZa.Common.Structures;
using EvtaZa.CoreAudio.Devices;
using EvtaZa.CoreAudio.Interfaces;
using EvtaZa.CoreAudio.Sessions;
using EvtaZa.RalroRen;
using EvtaZa.RalroRen.Structures;
using WindowsAudioStandIn;
using Xunit;

namespace EvtaZa.Audio.Tests
{
	/// <summary>
	/// EnumeratorFactory is static and every constructor replaces it. Tests in one collection run
	/// one at a time, so no test sees another's AudioSystem.
	/// </summary>
	[Collection("WindowsAudio")]
	public class CoreAudioTests
	{
		private readonly AudioSystem m_system = new AudioSystem();
		private readonly Device m_speakers;
		private readonly Device m_microphone;
		private readonly RalroRenCoreClient m_client = new RalroRenCoreClient();

		public CoreAudioTests()
		{
			CoreDeviceClient.EnumeratorFactory = () => m_system;
			// As the first active render endpoint, the speakers become the render default for
			// every role. The microphone does the same for capture, while the headphones, not
			// being active, take no default.
			m_speakers = m_system.AddDevice("{0.0.0.00000000}.{11111111-2222-3333-4444-555555555555}", EDataFlow.eRender, "Speakers (Stand-in)", "Stand-in Audio");
			m_system.AddDevice("{0.0.0.00000000}.{66666666-2222-3333-4444-555555555555}", EDataFlow.eRender, "Headphones (USB)", "USB Audio", 2);
			m_microphone = m_system.AddDevice("{0.0.1.00000000}.{77777777-2222-3333-4444-555555555555}", EDataFlow.eCapture, "Microphone (Stand-in)", "Stand-in Audio");
			m_client.Initialize();
		}

		[Fact]
		public void ListsDevicesAndDefaultsFromTheDeviceAndItsPropertyStore()
		{
			// The active lists leave out the headphones, and the order follows the order in which
			// devices were added.
			Assert.Equal(3, m_client.GetAllDevices().Count());
			Assert.Equal(new[] { "Speakers (Stand-in)", "Headphones (USB)" }, m_client.GetAllRenderDevices().Select(d => d.Title));
			Assert.Equal(new[] { "Speakers (Stand-in)" }, m_client.GetActiveRenderDevices().Select(d => d.Title));
			Assert.Equal(new[] { "Speakers (Stand-in)", "Microphone (Stand-in)" }, m_client.GetAllActiveDevices().Select(d => d.Title));

			AudioDeviceInfo headphones = m_client.GetAllDevices().Single(d => d.Title == "Headphones (USB)");
			Assert.Equal(DeviceFlow.Render, headphones.Flow);
			Assert.Equal(DeviceState.Disabled, headphones.State);
			Assert.Equal(DeviceKind.Headphones, headphones.Kind);
			Assert.Equal("USB Audio", headphones.EpDeviceTitle);

			AudioDeviceInfo render = m_client.GetDefaultRenderDevice();
			Assert.Equal(m_speakers.Id, render.DeviceID);
			Assert.Equal(new Guid(m_speakers.Properties[CoreDeviceClient.PKEY_AudioEndpoint_GUID]), render.DeviceGuid);
			Assert.Equal(m_speakers.Properties[CoreDeviceClient.PKEY_PortPath], render.Fingerprint);
			Assert.Equal(DeviceKind.Speakers, render.Kind);
			AudioDeviceInfo capture = m_client.GetDefaultCaptureDevice();
			Assert.Equal(DeviceFlow.Capture, capture.Flow);
			Assert.Equal(DeviceKind.Microphone, capture.Kind);

			// Removal also drops the capture default, so the lookup fails with E_NOTFOUND. The
			// client then returns null rather than throwing.
			m_system.RemoveDevice(m_microphone.Id);
			Assert.Null(m_client.GetDefaultCaptureDevice());
		}

		[Fact]
		public void VolumeMuteAndPeakActOnTheEndpointAndSession()
		{
			AudioDeviceInfo speakers = m_client.GetDefaultRenderDevice();
			m_client.SetMasterVolume(speakers, 0.25f);
			Assert.Equal(0.25f, m_speakers.Volume.Level);
			Assert.Equal(0.25f, m_client.GetMasterVolume(speakers));
			Assert.Throws<ArgumentException>(() => m_client.SetMasterVolume(speakers, 2f));
			m_client.SetMuteState(speakers, true);
			Assert.True(m_speakers.Volume.Mute);
			m_speakers.Peak = 0.5f;
			Assert.Equal(0.5f, m_client.GetPeakVolume(speakers));

			// The device controller works on the same endpoint volume, so it sees the mute set
			// above.
			var device = m_client.GetDeviceVolumeController(speakers);
			device.Volume = 0.75f;
			Assert.Equal(0.75f, m_speakers.Volume.Level);
			Assert.True(device.IsMuted);

			// The session controller reaches the device's single Session through the session
			// manager, and reading Volume back goes through GetMasterVolume.
			var session = m_client.GetSessionVolumeController(speakers);
			session.Volume = 0.5f;
			session.IsMuted = true;
			Assert.Equal(0.5f, m_speakers.Session.Volume);
			Assert.True(m_speakers.Session.IsMuted);
			Assert.Equal(0.5f, session.Volume);
		}

		[Fact]
		public void DeviceNotificationsRaiseClientEventsWithTheDeviceInfo()
		{
			var seen = new List<Tuple<string, ClientNotificationArgs>>();
			m_client.DeviceAdded += (s, e) => seen.Add(Tuple.Create("added", e));
			m_client.DeviceRemoved += (s, e) => seen.Add(Tuple.Create("removed", e));
			m_client.DeviceStateChanged += (s, e) => seen.Add(Tuple.Create("state", e));
			m_client.DeviceDefaultChanged += (s, e) => seen.Add(Tuple.Create("default", e));
			m_client.DevicePropertyChanged += (s, e) => seen.Add(Tuple.Create("property", (ClientNotificationArgs)e));

			Device headset = m_system.AddDevice("{0.0.1.00000000}.{88888888-2222-3333-4444-555555555555}", EDataFlow.eCapture, "Headset Microphone", "BT");
			m_system.SetDefault(headset.Id, ERole.eMultimedia);
			// State 8 is expected to show as Unplugged.
			m_system.SetState(headset.Id, 8);
			m_system.SetProperty(headset.Id, CoreDeviceClient.PKEY_Device_FriendlyName, "Headset Renamed");
			m_system.RemoveDevice(headset.Id);
			// An id the enumerator cannot find still raises DeviceAdded, but with a null
			// DeviceInfo instead of an exception.
			m_client.OnDeviceAdded("no such device");

			Assert.Equal(new[] { "added", "default", "state", "property", "removed", "added" }, seen.Select(s => s.Item1));
			Assert.Equal(DeviceKind.Headset, seen[0].Item2.DeviceInfo.Kind);
			Assert.Equal(DeviceFlow.Capture, seen[1].Item2.DeviceInfo.Flow);
			Assert.Equal(DeviceRole.Multimedia, seen[1].Item2.DeviceInfo.Role);
			Assert.Equal(DeviceState.Unplugged, seen[2].Item2.DeviceInfo.State);
			Assert.Equal("Headset Renamed", seen[3].Item2.DeviceInfo.Title);
			Assert.Equal(CoreDeviceClient.PKEY_Device_FriendlyName.pid, ((ClientNotificationPropertyArgs)seen[3].Item2).PropertyKey.pid);
			Assert.Equal(headset.Id, seen[4].Item2.DeviceInfo.DeviceID);
			Assert.Equal(new Guid("88888888-2222-3333-4444-555555555555"), seen[4].Item2.DeviceInfo.DeviceGuid);
			Assert.Null(seen[5].Item2.DeviceInfo);
		}

		[Fact]
		public void SessionControlAndSimpleVolumeReachTheSession()
		{
			// Activating the session manager yields the Device itself, whose control and simple
			// volume are both m_speakers.Session.
			var device = new CoreDevice();
			device.Initialize(m_speakers.Id);
			CoreSessionControl control = device.SessionManager.GetAudioSessionControl();
			var events = new CoreSessionEvents();
			var names = new List<string>();
			var states = new List<AudioSessionState>();
			events.DisplayNameChanged += (s, e) => names.Add(e.DisplayName);
			events.IconPathChanged += (s, e) => names.Add(e.IconPath);
			events.StateChanged += (s, e) => states.Add(e.SessionState);
			control.RegisterAudioSessionNotification(events);

			control.DisplayName = "Voice";
			control.IconPath = "icon.dll,-1";
			var group = Guid.NewGuid();
			control.GroupingParam = group;
			m_speakers.Session.SetState(AudioSessionState.AudioSessionStateActive);

			Assert.Equal("Voice", control.DisplayName);
			Assert.Equal("icon.dll,-1", control.IconPath);
			Assert.Equal(group, control.GroupingParam);
			Assert.Equal(AudioSessionState.AudioSessionStateActive, control.State);
			Assert.Equal(new[] { "Voice", "icon.dll,-1" }, names);
			Assert.Equal(AudioSessionState.AudioSessionStateActive, Assert.Single(states));

			CoreSimpleVolume volume = device.SessionManager.GetSimpleAudioVolume();
			volume.MasterVolume = 0.4f;
			volume.Mute = true;
			Assert.Equal(0.4f, volume.MasterVolume);
			Assert.True(volume.Mute);

			var notification = new CoreSessionNotification();
			IAudioSessionControl created = null;
			notification.SessionCreated += (s, e) => created = e.session;
			// OnSessionCreated is called directly, and the control passed in must come out
			// unchanged as e.session.
			notification.OnSessionCreated(m_speakers.Session);
			Assert.Same(m_speakers.Session, created);
		}

		[Fact]
		public void AudioClientThrowsHResultExceptionAndGivesTheClosestMatch()
		{
			var device = new CoreDevice();
			device.Initialize(m_speakers.Id);
			// Starting before Initialize must surface AUDCLNT_E_NOT_INITIALIZED as the ErrorCode
			// of an HResultException.
			var error = Assert.Throws<HResultException>(() => device.AudioClient.StartEx());
			Assert.Equal(AudioClient.AUDCLNT_E_NOT_INITIALIZED, error.ErrorCode);

			WaveFormatExtensible mix = device.AudioClient.GetMixFormatEx();
			Assert.Equal(48000, mix.SampleRate);
			Assert.Equal(2, mix.Channels);
			Assert.Equal(WaveFormatExtensible.SubTypeIeeeFloat, mix.SubFormat);

			WaveFormatExtensible closest;
			Assert.True(device.AudioClient.IsFormatSupported(mix, out closest));
			// 16-bit mono is refused. The closest match offered keeps the mix format's 32 bits and
			// 2 channels.
			Assert.False(device.AudioClient.IsFormatSupported(new WaveFormat(48000, 16, 1), out closest));
			Assert.Equal(32, closest.BitsPerSample);
			Assert.Equal(2, closest.Channels);
		}
	}
}
