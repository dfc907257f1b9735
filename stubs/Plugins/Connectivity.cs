// Stand-in for Plugin.Connectivity (Xam.Plugin.Connectivity, not served here): the connection
// types follow GALTENIA_NETWORK ("wifi", "cellular" or "none").
using System.Collections.Generic;
using Plugin.Connectivity.Abstractions;
using Stubs;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType
    {
        Cellular,
        WiFi
    }
}

namespace Plugin.Connectivity
{
    public class CrossConnectivity
    {
        public static CrossConnectivity Current { get; } = new CrossConnectivity();

        /// <summary>
        /// At most one type here, and none for other values, where the real plugin can list
        /// several.
        /// </summary>
        public List<ConnectionType> ConnectionTypes
        {
            get
            {
                var types = new List<ConnectionType>();
                if (PhoneState.Network == "wifi")
                {
                    types.Add(ConnectionType.WiFi);
                }
                else if (PhoneState.Network == "cellular")
                {
                    types.Add(ConnectionType.Cellular);
                }
                return types;
            }
        }
    }
}
