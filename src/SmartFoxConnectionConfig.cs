/*
 * Holds a server host, its TCP, UDP and HTTP ports, and a check URL.
 */
using UnityEngine;

public class SmartFoxConnectionConfig
{
    public string hostUrl;
    public int tcpPort;
    public int udpPort;
    public int httpPort;
    public string reachabilityCheckURL;

}
