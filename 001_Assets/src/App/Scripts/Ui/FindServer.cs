/*
 * Chooses the server address before project initialization continues. When the connection type
 * asks to find a server, a coroutine waits for the server list to fill. It then resolves the first
 * row's host to an IP, stores that IP and port in the server list settings, and calls back the
 * ProjectInitializer. Otherwise the same callback fires straight from Start, so both paths end in
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Net;

public class FindServer : MonoBehaviour {
    
    private ProjectInitializer init;

    private void Start()
    {
        init = FindObjectOfType<ProjectInitializer>();

        if (Singleton<NetworkingBase>.Instance.connectionType == ConnectionTypeEnum.FindServer)
        {
            StartCoroutine(DownloadAdresses());
        }
        else
        {
            init.OnServerWasFound();
        }
    }
    
    private IEnumerator DownloadAdresses()
    {
        // Polls once per frame until the two-dimensional list has at least one row; column 0 holds
        // the host and column 1 the port text.
        while (Singleton<SettingsManager>.Instance.serverListSettings.availableServers.GetLength(0) == 0)
        {
            yield return null;
        }
        
        string bestServerIP = ConvertDNSToIP(Singleton<SettingsManager>.Instance.serverListSettings.availableServers[0, 0]);
        // Convert.ToInt32 throws if the port text is not an integer.
        int bestServerPort = System.Convert.ToInt32(Singleton<SettingsManager>.Instance.serverListSettings.availableServers[0, 1]);
        
        double bestPing = double.MaxValue;
        
        for(int i=1; i < Singleton<SettingsManager>.Instance.serverListSettings.availableServers.GetLength(0); i++)
        {
            string currentServerIP = ConvertDNSToIP(Singleton<SettingsManager>.Instance.serverListSettings.availableServers[i, 0]);
            int currentServerPort = System.Convert.ToInt32(Singleton<SettingsManager>.Instance.serverListSettings.availableServers[i, 1]);
        }
        
        Singleton<SettingsManager>.Instance.serverListSettings.currentServerIP = bestServerIP;
        Singleton<SettingsManager>.Instance.serverListSettings.currentServerPort = bestServerPort;
        
        init.OnServerWasFound();
    }

    /// <summary>
    /// Returns the text unchanged when it has four dot-separated parts that each parse as an
    /// integer, such as 10.0.0.5. Anything else goes through a blocking DNS lookup, and the first
    /// returned address is used.
    /// </summary>
    string ConvertDNSToIP(string DNSAdress)
    {
        string[] ipCandidates = DNSAdress.Split('.');
        
        if (ipCandidates.Length == 4)
        {
            bool isIpAdress = true;
            
            for (int i = 0; i < ipCandidates.Length; i++ )
            {
                int intValue;
                
                bool isInt = int.TryParse(ipCandidates[i], out intValue);
                
                if (!isInt)
                {
                    isIpAdress = false;
                    break;
                }
            }
            
            if (isIpAdress)
            {
                return DNSAdress;
            }
        }
        
        return Dns.GetHostEntry(DNSAdress.Trim()).AddressList[0].ToString();
    }
}
