// Stand-in for Unity's legacy networking (Network, HostData and its enums): never a client or server; the connection test reports an error.
namespace UnityEngine
{
    public enum NetworkConnectionError { }

    public enum NetworkDisconnection { }

    public enum ConnectionTesterStatus { Error = -2, Undetermined = -1 }

    public class HostData
    {
        public string gameName { get; } = "";
        public string comment { get; } = "";
        public string[] ip { get; } = new string[0];
        public int connectedPlayers { get; }
        public int playerLimit { get; }
    }

    public static class Network
    {
        public static bool isClient => false;
        public static ConnectionTesterStatus TestConnection() => ConnectionTesterStatus.Error;
    }
}
