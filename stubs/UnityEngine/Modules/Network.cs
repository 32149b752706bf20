// Stand-in for Unity's legacy networking (Network, HostData and its enums): never a client or server; the connection test reports an error.
namespace UnityEngine
{
    public enum NetworkConnectionError
    {
        NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
        ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2,
        IncorrectParameters = -3, EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69,
        NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
    }

    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

    public enum ConnectionTesterStatus
    {
        Error = -2, Undetermined = -1, PublicIPIsConnectable = 2, PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4,
        LimitedNATPunchthroughPortRestricted = 5, LimitedNATPunchthroughSymmetric = 6, NATpunchthroughFullCone = 7,
        NATpunchthroughAddressRestrictedCone = 8
    }

    public class HostData
    {
        public string gameName { get; set; } = "";
        public string comment { get; set; } = "";
        public string[] ip { get; set; } = new string[0];
        public int connectedPlayers { get; set; }
        public int playerLimit { get; set; }
    }

    public static class Network
    {
        public static bool isClient => false;
        public static ConnectionTesterStatus TestConnection() => ConnectionTesterStatus.Error;
    }
}
