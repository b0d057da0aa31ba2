/*
 * Callbacks run from ClientPeer.Proceed, one per incoming message category, each given the
 * deserialized payload and its content flag.
 */
namespace Client
{
    using NetworkBase.Serialization;

    public interface INetworkPeerListener
    {
        void OnDataReceived(object data, DataContentFlag dataContentFlag);
        void OnErrorReceived(object data, DataContentFlag dataContentFlag);
        void OnEventReceived(object data, DataContentFlag dataContentFlag);
        void OnServiceMessageReceived(object data, DataContentFlag dataContentFlag);
        void OnWarningReceived(object data, DataContentFlag dataContentFlag);
    }
}
