using System.Runtime.InteropServices;

namespace EvtaZa.Common
{
	/// <summary>
	/// A failing HRESULT from a Core Audio call, built from the COMException that reported it.
	/// </summary>
	public class HResultException : COMException
	{
		public HResultException(COMException ex)
			: base(ex.Message, ex.ErrorCode)
		{
			HResult = ex.HResult;
		}
	}
}
