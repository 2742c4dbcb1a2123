/*
 * Builds a CurseDirectSoundClient, initializes it with 3000, and returns it as an
 * ICurseDeviceClient.
 */
using Curse.Logging;
using EvtaZa.RalroRen;

namespace EvtaZa.RalroRen
{
    public class CurseDirectSoundClientFactory : RalroRenClientFactory
    {
        public CurseDirectSoundClientFactory()
        {

        }

        public override EvtaZa.RalroRen.Interfaces.ICurseDeviceClient CreateCurseClient()
        {
            CurseDirectSoundClient client = new CurseDirectSoundClient();
            // Runs before the return, so callers only receive a client that has already been
            // initialized.
            client.Initialize(3000);
            return client;
        }
    }
}
