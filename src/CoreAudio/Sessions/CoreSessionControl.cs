/*
 * Wraps a COM audio session control. Each member forwards to the interface and turns a failed
 * HRESULT into an exception through Marshal.ThrowExceptionForHR. The property setters pass
 * Guid.Empty as the event context, while the Set methods let callers supply their own. Dispose
 * releases the COM reference and nulls the field, after which member calls fail on the null field.
 */
using System;
using EvtaZa.CoreAudio.Interfaces;
using System.Runtime.InteropServices;

namespace EvtaZa.CoreAudio.Sessions
{
	public class CoreSessionControl : IDisposable
	{
		private IAudioSessionControl sessionControl;
		internal CoreSessionControl(IAudioSessionControl ctrl)
		{
			sessionControl = ctrl;
		}
		public AudioSessionState State
		{
			get
			{
				AudioSessionState state;
				Marshal.ThrowExceptionForHR(sessionControl.GetState(out state));
				return state;
			}
		}
		public string DisplayName
		{
			get
			{
				string displayName;
				Marshal.ThrowExceptionForHR(sessionControl.GetDisplayName(out displayName));
				return displayName;
			}
			set
			{
				SetDisplayName(value, Guid.Empty);
			}
		}
		public void SetDisplayName(string value, Guid eventContext = default(Guid))
		{
			Marshal.ThrowExceptionForHR(sessionControl.SetDisplayName(value, eventContext));
		}
		public string IconPath
		{
			get
			{
				string iconPath;
				Marshal.ThrowExceptionForHR(sessionControl.GetIconPath(out iconPath));
				return iconPath;
			}
			set
			{
				SetIconPath(value, Guid.Empty);
			}
		}
		public void SetIconPath(string value, Guid eventContext = default(Guid))
		{
			Marshal.ThrowExceptionForHR(sessionControl.SetIconPath(value, eventContext));
		}
		public Guid GroupingParam
		{
			get
			{
				Guid groupingId;
				Marshal.ThrowExceptionForHR(sessionControl.GetGroupingParam(out groupingId));
				return groupingId;
			}
			set
			{
				SetGroupingParam(value, Guid.Empty);
			}
		}
		public void SetGroupingParam(Guid groupingId, Guid eventContext = default(Guid))
		{
			Marshal.ThrowExceptionForHR(sessionControl.SetGroupingParam(groupingId, eventContext));
		}
		/// <summary>
		/// Registration and unregistration take the same CoreSessionEvents type, so a caller keeps
		/// the registered instance to pass back later.
		/// </summary>
		public void RegisterAudioSessionNotification(CoreSessionEvents client)
		{
			Marshal.ThrowExceptionForHR(sessionControl.RegisterAudioSessionNotification(client));
		}
		public void UnregisterAudioSessionNotification(CoreSessionEvents client)
		{
			Marshal.ThrowExceptionForHR(sessionControl.UnregisterAudioSessionNotification(client));
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Only explicit disposal releases the COM object; the finalizer passes false and leaves it
		/// alone. Nulling the field makes a repeated Dispose do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && sessionControl != null)
			{
				Marshal.ReleaseComObject(sessionControl);
				sessionControl = null;
			}
		}
		~CoreSessionControl()
		{
			Dispose(false);
		}
	}
}
