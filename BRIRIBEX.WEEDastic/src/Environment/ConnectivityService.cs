/*
 * Hands out the process-wide connectivity plugin instance behind an interface, so callers can
 * query network state.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace BRIRIBEX.WEEDastic.Environment
{
    public class ConnectivityService : IConnectivityService
    {
        public IConnectivity GetCurrentConnectivity()
        {
            return CrossConnectivity.Current;
        }
    }
}
