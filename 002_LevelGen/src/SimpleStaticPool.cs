using UnityEngine;

/// <summary>
/// A fixed number of copies of a prefab, made under a parent on first use and handed out in turn.
/// </summary>
public class SimpleStaticPool {

	ObjBaked[] objects;
	GameObject prefab, parent;
	int last = -1;

	public SimpleStaticPool(int count, GameObject prefab, GameObject parent) {
		objects = new ObjBaked[count];
		this.prefab = prefab;
		this.parent = parent;
	}

	/// <summary>
	/// The next object in turn, active; the oldest one handed out is reused once all exist.
	/// </summary>
	public ObjBaked GetFromPool() {
		last = (last + 1) % objects.Length;
		if (objects[last] == null) {
			objects[last] = CommonApp.CreateObject(parent, prefab).GetComponent<ObjBaked>();
		}
		objects[last].gameObject.SetActive(true);
		return objects[last];
	}

	public ObjBaked GetLastReturned() {
		return last < 0 ? null : objects[last];
	}

	/// <summary>
	/// i = 0 is the object handed out longest ago, counting on towards the last one returned.
	/// </summary>
	public ObjBaked GetNextReturned(int i) {
		return objects[(last + 1 + i) % objects.Length];
	}

	public ObjBaked[] GetObjects() {
		return objects;
	}

	public int GetCount() {
		return objects.Length;
	}
}
