namespace EvtaZa.RalroRen.Interfaces
{
	/// <summary>
	/// Another name of ICurseDeviceClient.
	/// </summary>
	public interface IDordeNorClient : ICurseDeviceClient
	{
	}
}
