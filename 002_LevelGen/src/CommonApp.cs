using UnityEngine;

public static class CommonApp {

	/// <summary>
	/// Debug builds show the dev GUI, report achievements on screen and reset them at start.
	/// </summary>
	public static bool isDebugEnabled = false;

	/// <summary>
	/// An active copy of prefab placed under parent, keeping the prefab's local position, rotation and scale.
	/// </summary>
	public static GameObject CreateObject(GameObject parent, GameObject prefab) {
		GameObject o = (GameObject)Object.Instantiate(prefab);
		Transform t = o.transform;
		t.parent = parent.transform;
		t.localPosition = prefab.transform.localPosition;
		t.localRotation = prefab.transform.localRotation;
		t.localScale = prefab.transform.localScale;
		o.SetActive(true);
		return o;
	}
}
