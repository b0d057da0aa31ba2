using System.Collections.Generic;
using UnityEngine;

public class ServersListSettings : MonoBehaviour
{
    // "host:port" entries; the host may be a name, FindServer turns it into an address.
    public List<string> servers = new List<string>() { "127.0.0.1:8080" };

    public string currentServerIP;
    public int currentServerPort;

    // [i, 0] host, [i, 1] port.
    public string[,] availableServers
    {
        get
        {
            string[,] result = new string[servers.Count, 2];

            for (int i = 0; i < servers.Count; i++)
            {
                int separator = servers[i].LastIndexOf(':');
                result[i, 0] = servers[i].Substring(0, separator);
                result[i, 1] = servers[i].Substring(separator + 1);
            }

            return result;
        }
    }
}
