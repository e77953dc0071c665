using UnityEngine;

/// <summary>
/// Pressing Escape loads the whereTo scene, "title" unless set otherwise.
/// </summary>
public class escapeGoTo : MonoBehaviour {
	public string whereTo = "title";
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) Application.LoadLevel(whereTo);
	}
}
