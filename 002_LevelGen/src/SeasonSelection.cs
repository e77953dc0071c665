using UnityEngine;

/// <summary>
/// Season selection.
/// </summary>
public class SeasonSelection : MonoBehaviour {
	/// <summary>
	/// Filled in the Inspector with the season buttons shown on this screen.
	/// </summary>
	public ButtonMenuTuesdaySeason[] buttonsSeason;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
