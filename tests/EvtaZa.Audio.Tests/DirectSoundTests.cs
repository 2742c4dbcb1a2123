using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using EvtaZa.Common;
using EvtaZa.RalroRen;
using EvtaZa.RalroRen.Structures;
using Xunit;

namespace EvtaZa.Audio.Tests
{
	public class DirectSoundTests
	{
		[DllImport("libstandin.so")]
		static extern void standin_dsound_reset();

		[DllImport("libstandin.so", CharSet = CharSet.Unicode)]
		static extern int standin_dsound_add_device(int capture, ref Guid guid, string description, string module);

		[DllImport("libstandin.so")]
		static extern int standin_dsound_set_default(int capture, ref Guid guid);

		static readonly Guid Speakers = new Guid("6a0f1e7c-3b0d-4c55-9e0c-1f2a3b4c5d01");
		static readonly Guid Headset = new Guid("6a0f1e7c-3b0d-4c55-9e0c-1f2a3b4c5d02");
		static readonly Guid Microphone = new Guid("6a0f1e7c-3b0d-4c55-9e0c-1f2a3b4c5d03");

		// Two playback devices and one capture device; the second playback device is the default.
		public DirectSoundTests()
		{
			standin_dsound_reset();
			Add(0, Speakers, "Speakers (USB Audio)");
			Add(0, Headset, "Headset Earphone (Wireless)");
			Add(1, Microphone, "Microphone (USB Audio)");
			SetDefault(0, Headset);
			SetDefault(1, Microphone);
		}

		static void Add(int capture, Guid guid, string description)
		{
			// The module text has the shape of a Core Audio id, with 0 for playback and 1 for
			// capture. A nonzero return fails setup before any test body runs.
			Assert.Equal(0, standin_dsound_add_device(capture, ref guid, description, "{0.0." + capture + ".00000000}." + guid.ToString("B")));
		}

		static void SetDefault(int capture, Guid guid)
		{
			Assert.Equal(0, standin_dsound_set_default(capture, ref guid));
		}

		static void AssertDevice(AudioDeviceInfo device, DeviceFlow flow, Guid guid, string name)
		{
			Assert.Equal(flow, device.Flow);
			Assert.Equal(guid, device.DeviceGuid);
			// DeviceID is expected as the GUID's unbraced text, not the module string passed in.
			// Title and EpDeviceTitle both equal the description, and Kind depends on flow alone.
			Assert.Equal(guid.ToString(), device.DeviceID);
			Assert.Equal(name, device.Title);
			Assert.Equal(name, device.EpDeviceTitle);
			Assert.Equal(DeviceState.Active, device.State);
			Assert.Equal(flow == DeviceFlow.Render ? DeviceKind.Speakers : DeviceKind.Microphone, device.Kind);
		}

		[Fact]
		public void ListsDevicesAndDefaults()
		{
			var client = new CurseDirectSoundClientFactory().CreateCurseClient();
			try
			{
				// Every device is active, so the "all" and "active" lists must match entry for
				// entry.
				foreach (var render in new[] { client.GetAllRenderDevices(), client.GetActiveRenderDevices() })
				{
					Assert.Collection(render,
						d => AssertDevice(d, DeviceFlow.Render, Speakers, "Speakers (USB Audio)"),
						d => AssertDevice(d, DeviceFlow.Render, Headset, "Headset Earphone (Wireless)"));
				}
				foreach (var capture in new[] { client.GetAllCaptureDevices(), client.GetActiveCaptureDevices() })
				{
					Assert.Collection(capture, d => AssertDevice(d, DeviceFlow.Capture, Microphone, "Microphone (USB Audio)"));
				}
				foreach (var all in new[] { client.GetAllDevices(), client.GetAllActiveDevices() })
				{
					// Combined lists give playback devices before capture devices, each in the
					// order they were added.
					Assert.Equal(new[] { Speakers, Headset, Microphone }, all.Select(d => d.DeviceGuid));
				}
				AssertDevice(client.GetDefaultRenderDevice(), DeviceFlow.Render, Headset, "Headset Earphone (Wireless)");
				AssertDevice(client.GetDefaultCaptureDevice(), DeviceFlow.Capture, Microphone, "Microphone (USB Audio)");
			}
			finally
			{
				// Disposing in finally releases the client even when an assertion fails.
				client.DisposeClient();
			}
		}

		[Fact]
		public void PollingRaisesDefaultChangedOnceWithNewDevice()
		{
			var client = new CurseDirectSoundClient();
			var raised = new List<ClientNotificationArgs>();
			var first = new ManualResetEventSlim();
			client.Initialize(20);
			try
			{
				// The lock guards the list shared between the event handler and the test thread.
				client.DeviceDefaultChanged += (sender, e) => { lock (raised) raised.Add(e); first.Set(); };
				// Moves the playback default from Headset to Speakers.
				SetDefault(0, Speakers);
				Assert.True(first.Wait(5000));
				// After the first event, a short wait lets further polls run, so a repeated raise
				// would show up as a second entry.
				Thread.Sleep(200);
				lock (raised)
				{
					var args = Assert.Single(raised);
					AssertDevice(args.DeviceInfo, DeviceFlow.Render, Speakers, "Speakers (USB Audio)");
				}
			}
			finally
			{
				client.DisposeClient();
			}
		}
	}
}
