/*
 * Downloads an XML list of games, builds a clickable icon button for each entry except the one
 * whose name equals Constants.GAME_NAME, and opens a button's url when it is clicked. getLanbeLor
 * runs as a coroutine and fills buttonsMoreGames; loadImage later reads that array by index to set
 * each icon texture and reveal the button. Update raycasts on mouse release and acts only on
 * buttons whose name contains "BtMoreGame".
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

public class MoreGames : MonoBehaviour {

	public Button btOtherGame;
	public exSpriteFont label;

	private ButtonMoreGame[] buttonsMoreGames;

	// Use this for initialization
	void Start () {
		// The label stays hidden until the game list downloads successfully.
		label.transform.renderer.enabled = false;
	}

	void Update() {
		if(Input.GetButtonUp ("Fire1")) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if (Physics.Raycast(ray,out hit,100f)) {
				Button hitButton = hit.transform.GetComponent<Button>();
				if (hitButton != null) {
					if(hitButton.name.Contains("BtMoreGame")) {
						if(hitButton.clickAction()) {
							Application.OpenURL(hitButton.GetComponent<ButtonMoreGame>().url);
						}
					}
				}
			}
		}
	}


	public IEnumerator getLanbeLor() {

		WWW www = null;
		www = new WWW(Constants.URL_TUESDAY_GAMES_ANDROID);
		yield return www;
		
		if(www != null && www.error == null) {

			// The label slides in from x = -1000, then slides back out after a 4 second delay.
			iTween.MoveFrom(label.gameObject, iTween.Hash("x", -1000f, "time", 0.5f, "easeType", "easeOutBack"));
			iTween.MoveTo(label.gameObject, iTween.Hash("x", -1000f, "time", 0.5f, "delay", 4f));

			label.transform.renderer.enabled = true;

			XmlDocument xmlDoc = new XmlDocument(); // XmlDocument is object
			xmlDoc.XmlResolver = null;
			var stringReader = new StringReader(www.text);
			// Drops the first character of the response before the rest is parsed.
			stringReader.Read();
			xmlDoc.LoadXml(stringReader.ReadToEnd()); // load complete xml content.
			XmlNodeList games = xmlDoc.SelectNodes("//game");

			int numberOfGames = games.Count;
			buttonsMoreGames = new ButtonMoreGame[numberOfGames];

			int index = 0;
			bool thisIsMyGame = false;
			int numberOfGamePerLine = 5;

			foreach(XmlNode gamesValue in games) {
				XmlNamedNodeMap map = gamesValue.Attributes;
				thisIsMyGame = false;
				
				// Each new button is hidden and parked off-screen until its entry's attributes are
				// read and its icon loads.
				ButtonMoreGame btMoreGamesNew = (ButtonMoreGame)Instantiate(btOtherGame);
				displayButton(btMoreGamesNew.transform, false);
				btMoreGamesNew.transform.localPosition = new Vector3(0, -1000, -20);

				foreach (XmlNode attrnode in map) {
					if(!thisIsMyGame) {
						if(attrnode.Name == "name") {
							if(attrnode.Value == Constants.GAME_NAME) {
								// Skipping this game cancels the index++ at the end of the loop,
								// so the next game reuses the slot and leaves no gap in the grid.
								index--;
								numberOfGames--;
								thisIsMyGame = true;
								Destroy(btMoreGamesNew.gameObject);
								break;
							} else {
								btMoreGamesNew.transform.parent = transform;
								// Five buttons per row, 100 units apart. For example, index 7
								// gives x = 100*2+10 = 210, y = -40-100*1 = -140 and z = -27.
								btMoreGamesNew.transform.localPosition = new Vector3(100*(index%numberOfGamePerLine)+10, -40-100*(index/numberOfGamePerLine), -20-index);
								buttonsMoreGames[index] = btMoreGamesNew;
							}
						} else if(attrnode.Name == "icon") {
							StartCoroutine(loadImage(attrnode.Value, index));
						} else if(attrnode.Name == "url") {
							if(btMoreGamesNew != null) {
								btMoreGamesNew.url =  attrnode.Value;
							}
						}
					}
				}
				if(!thisIsMyGame) {
					// Drop-in animations are staggered by 0.5 seconds per index, and each button
					// gets a small random tilt.
					iTween.MoveFrom(btMoreGamesNew.gameObject, iTween.Hash("y", Camera.main.GetComponent<TuesdayCamera>().getYBottomBorder() - 200f, "delay", 1+index*0.5f, 
					                                                       "time", 1f, "easeType", "easeOutBounce"));
					iTween.PunchRotation(btMoreGamesNew.gameObject, iTween.Hash("y", 720f, "time", 1.5f, "delay", 5+index*0.5f, "easeType", "easeOutCirc", "LoopType", "loop"));
					btMoreGamesNew.transform.Rotate(new Vector3( 0, 0, Random.Range(-3f, 3f)));
				}
				index ++;
			}
		}
	}

	private void displayButton(Transform pTransform, bool pValue) {
		TransformUtils.setDisplay(pTransform, pValue);
	}

	private void toggleDisplay(int pId) {
		TransformUtils.setDisplay(buttonsMoreGames[pId].transform, !buttonsMoreGames[pId].transform.renderer.enabled);
	}
	
	private IEnumerator loadImage(string pUrl, int pId) {
		WWW wwwImage = new WWW(pUrl);
		// wait until the download is done
		yield return wwwImage;
		
		if (wwwImage.error == null) {
			Texture2D texture = new Texture2D(128, 128, TextureFormat.RGBA32, false);
			// assign the downloaded image to the main texture of the object
			wwwImage.LoadImageIntoTexture(texture);
			buttonsMoreGames[pId].renderer.material.mainTexture = texture;
			// The button is shown only after its texture is set, so a failed download leaves it
			// hidden.
			displayButton(buttonsMoreGames[pId].transform, true);
		} else {     
			Debug.Log("Erreur lors de l'appel de l'image : " + pUrl + " Error : "+ wwwImage.error);
		}
	}
}
