namespace EvtaZa.CoreAudio.Capture
{
	using System;
	using System.Runtime.InteropServices;
	using EvtaZa.Common;
	using EvtaZa.CoreAudio.Interfaces;

	/// <summary>
	/// Wraps IAudioCaptureClient; a failing HRESULT throws HResultException.
	/// </summary>
	public class CoreCaptureClient
	{
		/// <summary>AUDCLNT_BUFFERFLAGS_SILENT: the packet is silence, whatever the buffer holds.</summary>
		public const uint AUDCLNT_BUFFERFLAGS_SILENT = 0x2;

		private readonly IAudioCaptureClient _internal;

		/// <summary>
		/// Initializes a new instance of the <see cref="CoreCaptureClient"/> class.
		/// </summary>
		public CoreCaptureClient(IAudioCaptureClient captureClient)
		{
			_internal = captureClient;
		}

		/// <summary>
		/// Gets the next packet; returns its buffer, with its frame count and flags.
		/// </summary>
		public IntPtr GetBufferEx(out uint numFramesToRead, out uint flags)
		{
			IntPtr data;
			ulong devicePosition, qpcPosition;
			try
			{
				Marshal.ThrowExceptionForHR(_internal.GetBuffer(out data, out numFramesToRead, out flags, out devicePosition, out qpcPosition));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
			return data;
		}

		/// <summary>
		/// Releases the packet after its frames were read.
		/// </summary>
		public void ReleaseBufferEx(uint numFramesRead)
		{
			try
			{
				Marshal.ThrowExceptionForHR(_internal.ReleaseBuffer(numFramesRead));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
		}

		/// <summary>
		/// Gets the frame count of the next packet, 0 when none is waiting.
		/// </summary>
		public uint GetNextPacketSizeEx()
		{
			uint frames;
			try
			{
				Marshal.ThrowExceptionForHR(_internal.GetNextPacketSize(out frames));
			}
			catch (COMException ex)
			{
				throw new HResultException(ex);
			}
			return frames;
		}
	}
}
