// Stand-in for the game servers (the racing game's leaderboard, the picross content host):
// one small HTTP program on this machine, data kept in memory. Games reach it through http_proxy,
// so requests arrive with their original host and path.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Servers {
	public static class Server {
		static HttpListener listener;

		public static void Main(string[] args) {
			int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
			// An optional date (e.g. 2026-12-13T12:00:00Z) starts the content host's clock there.
			if (args.Length > 1) {
				DateTime at = DateTime.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal), started = DateTime.UtcNow;
				ContentHost.clock = () => at + (DateTime.UtcNow - started);
			}
			Start(port);
			Console.WriteLine("servers: listening on port " + port);
			Thread.Sleep(Timeout.Infinite);
		}

		// Port 0 takes a free one; the port served is returned.
		public static int Start(int port) {
			if (port == 0) {
				var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + port + "/");
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
			return port;
		}

		public static void Stop() {
			if (listener != null) listener.Close();
			listener = null;
		}

		static void Loop() {
			var l = listener;
			while (l.IsListening) {
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch { return; }
				try {
					string answer = Leaderboard.Handle(ctx.Request) ?? ContentHost.Handle(ctx.Request);
					byte[] body = answer == null ? ContentHost.HandleBytes(ctx.Request) : Encoding.UTF8.GetBytes(answer);
					if (body == null) { ctx.Response.StatusCode = 404; body = Encoding.UTF8.GetBytes("not found"); }
					ctx.Response.ContentLength64 = body.Length;
					ctx.Response.OutputStream.Write(body, 0, body.Length);
				} catch (Exception e) {
					Console.Error.WriteLine("servers: " + e.Message);
				}
				ctx.Response.Close();
			}
		}
	}
}
