using UnityEngine;

public static class GUI2 {

	/// <summary>
	/// Scales the IMGUI drawn after this call so that a layout made for a screen referenceHeight
	/// pixels high keeps its size on the current screen.
	/// </summary>
	public static void ScaleGUI(int referenceHeight) {
		float s = (float)Screen.height / referenceHeight;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(s, s, 1f));
	}
}
