// Stand-in for the SimpleJSON library: JSONNode and JSON.Parse handing on to System.Text.Json.
// As in SimpleJSON, reading a missing key or index gives a node that equals null, and setting a
// value on it creates the objects and arrays on its path.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse(string aJSON) {
			return new JSONNode(JsonNode.Parse(aJSON), true, null, null, -1);
		}
	}

	public class JSONNode {
		JsonNode node;
		bool present;
		readonly JSONNode parent;
		readonly string key;
		readonly int index;

		internal JSONNode(JsonNode node, bool present, JSONNode parent, string key, int index) {
			this.node = node;
			this.present = present;
			this.parent = parent;
			this.key = key;
			this.index = index;
		}

		public JSONNode this[string aKey] {
			get {
				JsonObject o = node as JsonObject;
				JsonNode child;
				if (o != null && o.TryGetPropertyValue(aKey, out child)) return new JSONNode(child, true, this, aKey, -1);
				return new JSONNode(null, false, this, aKey, -1);
			}
		}

		public JSONNode this[int aIndex] {
			get {
				JsonArray a = node as JsonArray;
				if (a != null && aIndex >= 0 && aIndex < a.Count) return new JSONNode(a[aIndex], true, this, null, aIndex);
				return new JSONNode(null, false, this, null, aIndex);
			}
		}

		public string Value {
			get {
				JsonValue v = node as JsonValue;
				if (v == null) return string.Empty;
				string s;
				if (v.TryGetValue<string>(out s)) return s;
				return v.ToJsonString();
			}
			set { Set(JsonValue.Create(value)); }
		}

		public int AsInt {
			get {
				int i;
				if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
			set { Set(JsonValue.Create(value)); }
		}

		public bool AsBool {
			get {
				bool b;
				if (bool.TryParse(Value, out b)) return b;
				return !string.IsNullOrEmpty(Value);
			}
			set { Set(JsonValue.Create(value)); }
		}

		void Set(JsonNode value) {
			node = value;
			present = true;
			if ((object)parent != null) parent.Put(this);
		}

		// Makes this node an object or array, attaching it to its parent if it was missing.
		JsonNode Container(bool array) {
			if (array ? !(node is JsonArray) : !(node is JsonObject)) {
				if (array) node = new JsonArray(); else node = new JsonObject();
				present = true;
				if ((object)parent != null) parent.Put(this);
			}
			return node;
		}

		void Put(JSONNode child) {
			if (child.key != null) {
				((JsonObject)Container(false))[child.key] = child.node;
				return;
			}
			JsonArray a = (JsonArray)Container(true);
			while (a.Count < child.index) a.Add(null);
			if (child.index >= 0 && child.index < a.Count) a[child.index] = child.node;
			else a.Add(child.node);
		}

		public override string ToString() {
			return node == null ? string.Empty : node.ToJsonString();
		}

		public static bool operator ==(JSONNode a, object b) {
			// A key that holds JSON null counts as present here, so it does not equal null; in
			// SimpleJSON such a node equals null.
			if (b == null) return (object)a == null || !a.present;
			// Comparing with a string or another node checks reference identity only; in
			// SimpleJSON a string node equals a string with the same text.
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return this == obj;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
}
