// Stand-in for the picross game's content host.
using System.Net;

namespace Servers {
	public static class ContentHost {
		// The answer to a content request, or null when the request is not one.
		public static string Handle(HttpListenerRequest request) {
			return null;
		}
	}
}
