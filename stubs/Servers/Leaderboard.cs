// Stand-in for the racing game's leaderboard server: changename.php and get.php as
// 001_part/src/changeName.cs sends them, post.php as 001_part/src/HS2.cs sends it.
// Users and scores are kept in memory.
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Servers {
	public static class Leaderboard {
		// The same secret key setting as the game's (changeName.cs, HS2.cs).
		public const string SecretKey = "YOUR_SECRET_KEY";

		class User {
			public string password; // md5 of the password the game keeps
			public Dictionary<string, int> scores = new Dictionary<string, int>(); // level -> hundredths
		}

		static readonly Dictionary<string, User> users = new Dictionary<string, User>();

		// The answer to a leaderboard request, or null when the request is not one.
		public static string Handle(HttpListenerRequest request) {
			string path = request.Url.AbsolutePath;
			var q = request.QueryString;
			string name = q["username"] ?? "", password = q["password"] ?? "";
			lock (users) {
				if (path.EndsWith("/changename.php")) return ChangeName(name, password, q["temp"] ?? "", q["newname"] ?? "", q["hash"]);
				if (path.EndsWith("/get.php")) return Get(name, password, q["level"] ?? "", q["hash"]);
				if (path.EndsWith("/post.php")) return Post(name, password, q["level"] ?? "", q["score"], q["hash"]);
			}
			return null;
		}

		// Registers newname (temp is its password), renames the user oldName (password must match),
		// or recognises newname when temp is its password.
		static string ChangeName(string oldName, string password, string temp, string newName, string hash) {
			if (hash != Md5(oldName + SecretKey)) return "invalid hash.";
			if (newName.Trim() == "") return "invalid name.";
			User user;
			if (users.TryGetValue(newName, out user)) return user.password == temp ? "user recognized." : "login error.";
			if (users.TryGetValue(oldName, out user)) {
				if (user.password != password) return "login error.";
				users.Remove(oldName);
			} else {
				user = new User();
			}
			user.password = temp;
			users[newName] = user;
			return "name changed.";
		}

		// The user's score on the level in hundredths.
		static string Get(string name, string password, string level, string hash) {
			if (hash != Md5(name + SecretKey)) return "invalid hash.";
			User user;
			if (!users.TryGetValue(name, out user) || user.password != password) return "login error.";
			int score;
			return user.scores.TryGetValue(level, out score) ? score.ToString() : "no score.";
		}

		// Keeps the larger of the posted and the kept score (hundredths), as get.php's callers compare.
		static string Post(string name, string password, string level, string score, string hash) {
			if (hash != Md5(name + SecretKey)) return "invalid hash.";
			User user;
			if (!users.TryGetValue(name, out user) || user.password != password) return "login error.";
			int value, old;
			if (level == "" || !int.TryParse(score, out value) || value < 0) return "invalid score.";
			if (!user.scores.TryGetValue(level, out old) || value > old) user.scores[level] = value;
			return "score posted.";
		}

		static string Md5(string s) {
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
		}
	}
}
