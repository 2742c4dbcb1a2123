using System;
using EvtaZa.CoreAudio.Interfaces;
using System.Runtime.InteropServices;

namespace EvtaZa.CoreAudio.Sessions
{
	/// <summary>
	/// Wraps ISimpleAudioVolume. Each member turns a failing HRESULT into an exception through
	/// Marshal.ThrowExceptionForHR.
	/// </summary>
	public class CoreSimpleVolume : IDisposable
	{
		private ISimpleAudioVolume simpleVolume;
		internal CoreSimpleVolume(ISimpleAudioVolume volume)
		{
			simpleVolume = volume;
		}
		public float MasterVolume
		{
			get
			{
				float level;
				Marshal.ThrowExceptionForHR(simpleVolume.GetMasterVolume(out level));
				return level;
			}
			set
			{
				Guid eventContext = Guid.Empty;
				Marshal.ThrowExceptionForHR(simpleVolume.SetMasterVolume(value, ref eventContext));
			}
		}
		public bool Mute
		{
			get
			{
				bool mute;
				Marshal.ThrowExceptionForHR(simpleVolume.GetMute(out mute));
				return mute;
			}
			set
			{
				Guid eventContext = Guid.Empty;
				Marshal.ThrowExceptionForHR(simpleVolume.SetMute(value, ref eventContext));
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing && simpleVolume != null)
			{
				Marshal.ReleaseComObject(simpleVolume);
				simpleVolume = null;
			}
		}
		~CoreSimpleVolume()
		{
			Dispose(false);
		}
	}
}
