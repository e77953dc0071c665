// Stand-in for the racing game's leaderboard server.
using System.Net;

namespace Servers {
	public static class Leaderboard {
		// The answer to a leaderboard request, or null when the request is not one.
		public static string Handle(HttpListenerRequest request) {
			return null;
		}
	}
}
