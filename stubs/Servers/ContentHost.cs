// Stand-in for the picross game's content host: the weekly challenge (week number, seconds to the
// next week, the nine levels of a week) and the more-games list. Answers are computed from the
// request and the clock; nothing is stored.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace Servers {
	public static class ContentHost {
		public const string HOST = "picross-host.example";
		// A week starts on Tuesday 00:00 UTC; week 1 started on this Tuesday.
		static readonly DateTime firstWeek = new DateTime(2015, 1, 6, 0, 0, 0, DateTimeKind.Utc);
		// The host's clock: tests move it to cross a week.
		public static Func<DateTime> clock = () => DateTime.UtcNow;

		// The answer to a content request, or null when the request is not one.
		public static string Handle(HttpListenerRequest request) {
			if (request.Url.Host != HOST) return null;
			string q(string k) { return request.QueryString[k]; }
			switch (request.Url.AbsolutePath) {
			case "/getTuesdayWeek.php": return Week(clock()).ToString();
			case "/nextTuesday.php": return SecondsToNextWeek(clock()).ToString();
			case "/picross/tuesdaycrossOly.php": return LevelXml(Week(clock()), q("id"));
			case "/picross/tuesdaycrossbyweekOly.php":
				int w;
				if (!int.TryParse(q("weekid"), out w) || w < 1 || w > Week(clock())) return "Error: no such week";
				return LevelXml(w, q("id"));
			case "/games/getAndroidGames.php": return GamesXml("market://details?id=example.");
			case "/games/getIOSGames.php": return GamesXml("itms-apps://itunes.example/app/");
			}
			return null;
		}

		// Binary answers (the more-games icons), or null.
		public static byte[] HandleBytes(HttpListenerRequest request) {
			if (request.Url.Host != HOST || !request.Url.AbsolutePath.StartsWith("/games/icons/")) return null;
			return Png(128, 128);
		}

		public static int Week(DateTime now) {
			return (int)((now - firstWeek).Ticks / TimeSpan.TicksPerDay / 7) + 1;
		}

		public static int SecondsToNextWeek(DateTime now) {
			return (int)Math.Ceiling((firstWeek.AddDays(7 * Week(now)) - now).TotalSeconds);
		}

		static readonly string[][] games = {
			new[] { "Cat Sudoku", "catsudoku" },
			new[] { "Word Garden", "wordgarden" },
			new[] { "Tiny Racer", "tinyracer" },
		};

		// One game element per game: name, then icon, then url, the attribute order the game reads.
		// The game skips the first character of the answer (a byte-order mark on the real host).
		static string GamesXml(string store) {
			var sb = new StringBuilder("\n<games>");
			foreach (var g in games)
				sb.Append("<game name=\"" + g[0] + "\" icon=\"http://" + HOST + "/games/icons/" + g[1] + ".png\" url=\"" + store + g[1] + "\"/>");
			return sb.Append("</games>").ToString();
		}

		static readonly float[][] palette = {
			new[] { 0.95f, 0.93f, 0.85f }, new[] { 0.2f, 0.2f, 0.25f }, new[] { 0.87f, 0.42f, 0.42f }, new[] { 0.3f, 0.67f, 0.86f },
		};

		// Level id (1-9) of a week, in the level file format: sizes 5x5, 10x5 (10 lines, 5 columns)
		// and 10x10 by thirds, 2 or 3 colours, a left-right symmetric picture drawn from the week and id.
		public static string LevelXml(int week, string idText) {
			int id;
			if (!int.TryParse(idText, out id) || id < 1 || id > 9) return "Error: no such level";
			int lines = id <= 3 ? 5 : 10, columns = id <= 6 ? 5 : 10, ncolors = id <= 3 ? 2 : 3;
			var rnd = new Random(week * 100 + id);
			int[,] cell = new int[lines, columns];
			for (int i = 0; i < lines; i++)
				for (int j = 0; j < (columns + 1) / 2; j++)
					cell[i, j] = cell[i, columns - 1 - j] = rnd.Next(ncolors);
			var inv = CultureInfo.InvariantCulture;
			var sb = new StringBuilder("\n<level><backgroundColor r=\"1\" g=\"1\" b=\"1\"/>");
			for (int c = 0; c < ncolors; c++) {
				var cells = new StringBuilder();
				for (int k = 0; k < lines * columns; k++)
					if (cell[k / columns, k % columns] == c) cells.Append(cells.Length > 0 ? "," : "").Append(k);
				sb.AppendFormat(inv, "<colors r=\"{0}\" g=\"{1}\" b=\"{2}\">{3}</colors>", palette[c][0], palette[c][1], palette[c][2], cells);
			}
			for (int i = 0; i < lines; i++) sb.Append("<line>" + Clues(ncolors, columns, j => cell[i, j]) + "</line>");
			for (int j = 0; j < columns; j++) sb.Append("<column>" + Clues(ncolors, lines, i => cell[i, j]) + "</column>");
			return sb.Append("</level>").ToString();
		}

		// One clue per colour: its count, plus 100 when two or more cells make one run.
		static string Clues(int ncolors, int n, Func<int, int> at) {
			var parts = new string[ncolors];
			for (int c = 0; c < ncolors; c++) {
				int count = 0, first = -1, last = -1;
				for (int k = 0; k < n; k++)
					if (at(k) == c) { count++; if (first < 0) first = k; last = k; }
				parts[c] = (count >= 2 && last - first + 1 == count ? count + 100 : count).ToString();
			}
			return string.Join(",", parts);
		}

		// A blank white PNG image.
		static byte[] Png(int width, int height) {
			var raw = new byte[(width * 3 + 1) * height];
			for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (width * 3 + 1) == 0 ? 0 : 255);
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { 0, 0, (byte)(width >> 8), (byte)width, 0, 0, (byte)(height >> 8), (byte)height, 8, 2, 0, 0, 0 });
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = Encoding.ASCII.GetBytes(type);
			Big(s, (uint)data.Length);
			s.Write(head); s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { head, data })
				foreach (byte b in part) {
					crc ^= b;
					for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
				}
			Big(s, ~crc);
		}

		static void Big(Stream s, uint v) {
			s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		}
	}
}
