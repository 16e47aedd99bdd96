// Stand-in of Unity's scripting API: Network, the legacy networking; a server only listens on 127.0.0.1.
using System.Net;
using System.Net.Sockets;

namespace UnityEngine {
	public static class Network {
		static TcpListener s_listener;
		static bool s_bServer;

		public static bool isServer { get { return s_bServer; } }
		public static bool isClient { get { return false; } }
		public static double time { get { return Time.s_unscaledTime; } }
		public static NetworkPlayer player { get { return default; } }

		// Unity returns a NetworkConnectionError; the scripts ignore it.
		public static void InitializeServer(int connections, int listenPort) {
			try {
				s_listener = new TcpListener(IPAddress.Loopback, listenPort);
				s_listener.Start(connections);
			} catch (SocketException e) {
				s_listener = null;
				Engine.LogError("Failed to initialize network interface. Is the listen port already in use? (" + e.Message + ")");
				return;
			}
			s_bServer = true;
			Engine.Broadcast("OnServerInitialized");
		}

		internal static void Reset() {
			s_listener?.Stop();
			s_listener = null;
			s_bServer = false;
		}
	}
}
