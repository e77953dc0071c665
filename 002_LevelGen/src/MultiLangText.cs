using UnityEngine;

public class MultiLangText : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The text typed in the editor is a lookup key; it is replaced by the translation.
		exSpriteFont lFont = GetComponent<exSpriteFont>();
		string lKey = lFont.text;
		lFont.text = LanguageManager.Instance.getString(lKey);
		// A '#' in a translation becomes a line break, for example "Play#Again" shows as two
		// lines.
		lFont.text = lFont.text.Replace('#', '\n');
	}
	
	// Update is called once per frame
	void Update () {

	}
}
