// Stand-in for the Unity engine: the members the picross game calls that the core lacks
// (UnityException, WWWForm binary fields, AudioSource roll-off, the Android Java bridge for the
// device locale).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class UnityException : Exception {
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public partial class AudioSource {
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
	}

	public partial class WWWForm {
		// Kept as given (nothing sends a form by WWW here).
		internal List<KeyValuePair<string, byte[]>> binaries = new List<KeyValuePair<string, byte[]>>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) {
			binaries.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
		}
	}

	/// <summary>The Java bridge of an Android device; it knows java.util.Locale: the machine's language.</summary>
	public class AndroidJavaObject : IDisposable {
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className.Replace('.', '/');
		}

		public T Call<T>(string methodName, params object[] args) {
			if (className == "java/util/Locale" && methodName == "getLanguage" && typeof(T) == typeof(string)) {
				return (T)(object)Application.language;
			}
			throw new NotSupportedException("Java method " + className + "." + methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			if (className == "java/util/Locale" && methodName == "getDefault" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className);
			throw new NotSupportedException("Java static method " + className + "." + methodName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
