/*
 * Builds a mixer client that is already polling every 3000 ms, so callers get default-change
 * events without calling Initialize.
 */
namespace EvtaZa.RalroRen
{
    public class RalroRenMixerClientFactory : RalroRenClientFactory
    {
        public override EvtaZa.RalroRen.Interfaces.ICurseDeviceClient CreateCurseClient()
        {
            RalroRenMixerClient client = new RalroRenMixerClient();
            client.Initialize( 3000 );
            return client;
        }
    }
}
