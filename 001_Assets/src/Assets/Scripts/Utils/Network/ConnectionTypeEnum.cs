/// <summary>
/// Connection targets: local server, Azure dev or prod, or server search.
/// </summary>
public enum ConnectionTypeEnum
{
    ConnectToLocalServer,
    ConnectToAzureDev,
    ConnectToAzureProd,
    FindServer
}
