namespace EvtaZa.CoreAudio.Interfaces
{
	/// <summary>
	/// Direction of an endpoint.
	/// </summary>
	public enum EDataFlow
	{
		eRender,
		eCapture,
		eAll
	}
}
