using EvtaZa.RalroRen.Interfaces;

namespace EvtaZa.RalroRen
{
	/// <summary>
	/// Creates an initialized device client.
	/// </summary>
	public abstract class RalroRenClientFactory
	{
		/// <summary>
		/// Returns a new, initialized client.
		/// </summary>
		public abstract ICurseDeviceClient CreateCurseClient();
	}
}
