namespace EvtaZa.CoreAudio.Render
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.Common;
	using EvtaZa.CoreAudio.Interfaces;

	/// <summary>
	/// Wraps IAudioRenderClient; a failing HRESULT throws HResultException.
	/// </summary>
	public class CoreRenderClient
	{
		private readonly IAudioRenderClient _internal;

		/// <summary>
		/// Initializes a new instance of the <see cref="CoreRenderClient"/> class.
		/// </summary>
		public CoreRenderClient(IAudioRenderClient renderClient)
		{
			_internal = renderClient;
		}

		/// <summary>
		/// Gets a buffer for the given number of frames.
		/// </summary>
		public void GetBufferEx(uint numFramesRequested, out IntPtr buffer)
		{
			try
			{
				Marshal.ThrowExceptionForHR(_internal.GetBuffer(numFramesRequested, out buffer));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
		}

		/// <summary>
		/// Releases the buffer after the given number of frames were written.
		/// </summary>
		public void ReleaseBufferEx(uint numFramesWritten, uint flags)
		{
			try
			{
				Marshal.ThrowExceptionForHR(_internal.ReleaseBuffer(numFramesWritten, flags));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
		}
	}
}
