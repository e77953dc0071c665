// The runner's scenes (MainMenu, MiniGame, EndGameMenu): only the objects and wiring its scripts read,
// plus RunnerContacts, the contacts the physics stand-in does not simulate.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {

	public static void MainMenu() {
		Camera("Main Camera", null);
		GameObject playButton = UIButton("PlayButton", null, 0f, -0.5f);
		playButton.tag = "PlayButton";
		GetBackground(playButton);
		GameObject canvas = new GameObject("MenuCanvas");
		MainMenuTwins menu = canvas.AddComponent<MainMenuTwins>();
		menu.topObj = UIObject("Top", canvas.transform).transform;
		menu.midObj = UIObject("Middle", canvas.transform);
		menu.botObj = UIObject("Bottom", canvas.transform);
		menu.playString = UIObject("PlayString", canvas.transform);
		menu.playTxt1 = UIText("PlayText1", menu.playString, "PLAY");
		menu.playTxt2 = UIText("PlayText2", menu.playString, "PLAY");
		new GameObject("DevGuiMenu").AddComponent<DevGuiMenu>();
		// The play label's button switches its animation (the dev menu's "PlayAnim" does the same).
		UIButton("PlayLabel", canvas.transform, 0f, 0.5f).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(menu.ChangeAnimation);
	}

	// MiniGame in a debug build: the dev GUI shows (its "Open Dev GUI" button opens it).
	public static void DevMiniGame() {
		CommonApp.isDebugEnabled = true;
		MiniGame();
	}

	public static void MiniGame() {
		// RUNNER_SEED=N gives the same level on every run.
		string seed = System.Environment.GetEnvironmentVariable("RUNNER_SEED");
		if (!string.IsNullOrEmpty(seed)) Random.seed = int.Parse(seed);
		GetBackground(null);
		Transform cameraBase = new GameObject("CameraBase").transform;
		Camera("Main Camera", cameraBase);
		// Two halves of the screen to tap: with twins each half moves the twin on its side.
		TapZone("Left", cameraBase, -0.9f);
		TapZone("Right", cameraBase, 0.9f);
		Transform players = new GameObject("Players").transform;
		players.parent = cameraBase;
		players.localScale = new Vector3(0.1f, 0.1f, 1f);

		// Contacts first: like the physics step, they are settled before the game's FixedUpdate reads them.
		RunnerContacts contacts = new GameObject("Contacts").AddComponent<RunnerContacts>();
		GameObject game = new GameObject("Game");
		game.AddComponent<GameScript>();
		SceneScript s = game.AddComponent<SceneScript>();
		contacts.scene = s;
		s.playerPositionFromMid = -0.5f;
		s.playerObject = Player("Player", players, -0.97f);
		s.pObjectBackup = Player("PlayerBackup", players, 50f);
		s.panelFloor = new GameObject("PanelFloor");
		s.panelSpikes = new GameObject("PanelSpikes");
		s.panelDynamic = new GameObject("PanelDynamic");
		s.floorPrefab = Piece("Floor", 0.1f);
		s.objectSpikePrefab = Piece("Spike", 0.1f);
		s.objectSpikePrefab.tag = "Spike";
		s.coinPrefab = Interactive("Coin", InteractiveObject.ObjectType.Coin);
		s.objectDoublerPrefab = Interactive("Doubler", InteractiveObject.ObjectType.Doubler);

		GameObject hud = new GameObject("Hud");
		s.metersLabel = UIText("Meters", hud.transform, "0");
		s.tutoLeft = UIText("TutoLeft", hud.transform, "TAP");
		s.tutoRight = UIText("TutoRight", hud.transform, "TAP");
		s.tutoTwins = UIText("TutoTwins", hud.transform, "TWINS x2");
		s.achievementBadge = UIObject("AchievementBadge", hud.transform);
		s.achievementName = UIText("AchievementName", s.achievementBadge, "");
		GameObject final = new GameObject("FinalCanvas");
		s.finalScore = UIText("FinalScore", final.transform, "");
		s.finalScoreDesc = UIText("FinalScoreDesc", final.transform, "");
		final.SetActive(false);
		s.finalInverter = Sprite("FinalInverter", null);
		s.finalBlack = Sprite("FinalBlack", null);
		s.show = Sprite("Show", null);
		s.explosion1 = Explosion("Explosion1");
		s.explosion2 = Explosion("Explosion2");
		s.wave = new GameObject("Wave");
		s.wave.AddComponent<Animation>();
		new GameObject("ScreenshotMaker").AddComponent<ScreenshotMaker>();
		new GameObject("DevGui").AddComponent<DevGui>();
	}

	public static void EndGameMenu() {
		Camera("Main Camera", null);
		GameObject canvas = new GameObject("EndCanvas");
		canvas.AddComponent<CanvasGroup>();
		EndGameMenuTwins menu = Child("EndMenu", canvas.transform).AddComponent<EndGameMenuTwins>();
		menu.topObj = UIObject("Top", canvas.transform);
		menu.botObj = UIObject("Bottom", canvas.transform);
		menu.m_scoreText = UIText("Score", menu.topObj, "");
		menu.m_bestScoreText = UIText("BestScore", UIObject("BestPanel", menu.botObj), "");
		GameObject home = UIButton("Home", menu.botObj, -0.5f, -0.5f);
		home.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(menu.GoHome);
		GameObject replay = UIButton("Replay", menu.botObj, 0.5f, -0.5f);
		replay.tag = "PlayButton";
		replay.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(menu.Replay);
		GetBackground(replay);
	}

	// The background lives across scenes; the first scene makes it and links its play button to it
	// (later scenes get the link from the background itself when they load).
	static void GetBackground(GameObject playButton) {
		if (Object.FindObjectOfType<Background>() != null) return;
		GameObject o = new GameObject("Background");
		o.tag = "Background";
		Background bg = o.AddComponent<Background>();
		bg.menuSceneLoadingButton = "PlayButton";
		bg.movingDecoration = new GameObject("Decoration").transform;
		bg.movingDecoration.parent = o.transform;
		bg.movingDecoration.localScale = new Vector3(10f, 1f, 1f);
		bg.gradientForRotation = Child("Gradient", o.transform);
		bg.YellowForRotation = Child("Yellow", o.transform);
		bg.panelStars = Child("Stars", bg.movingDecoration);
		bg.panelClouds = Child("Clouds", bg.movingDecoration);
		bg.starPrefab = Decoration("Star", 16);
		bg.cloudPrefab = Decoration("Cloud", 64);
		if (playButton != null) playButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(bg.PlayPressed);
	}

	static GameObject Child(string name, Transform parent) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		return o;
	}

	static GameObject Inactive(string name, Transform parent) {
		GameObject o = Child(name, parent);
		o.SetActive(false);
		return o;
	}

	static void Camera(string name, Transform parent) {
		GameObject o = Child(name, parent);
		o.tag = "MainCamera";
		Camera c = o.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 1f;
		o.transform.localPosition = new Vector3(0f, 0f, -10f);
	}

	static void TapZone(string name, Transform parent, float x) {
		GameObject o = Child(name, parent);
		o.transform.localPosition = new Vector3(x, 0f, 0f);
		o.AddComponent<BoxCollider>();
	}

	static GameObject Decoration(string name, int pixels) {
		GameObject o = Engine.Prefab(new GameObject(name));
		SpriteRenderer r = o.AddComponent<SpriteRenderer>();
		r.sprite = UnityEngine.Sprite.Create(new Texture2D(pixels, pixels), new Rect(0, 0, pixels, pixels), new Vector2(0.5f, 0.5f), 100f);
		o.AddComponent<ObjBaked>();
		return o;
	}

	static SpriteRenderer Sprite(string name, Transform parent) {
		SpriteRenderer r = Child(name, parent).AddComponent<SpriteRenderer>();
		r.enabled = false;
		return r;
	}

	static PlayerScript Player(string name, Transform parent, float localX) {
		GameObject o = Child(name, parent);
		o.transform.localPosition = new Vector3(localX, -5f, 0f);
		o.AddComponent<SpriteRenderer>();
		o.AddComponent<Rigidbody2D>().gravityScale = 0f;
		o.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		Child("Particles", o.transform).AddComponent<ParticleSystem>();
		o.AddComponent<InteractiveObject>().type = InteractiveObject.ObjectType.Player;
		return o.AddComponent<PlayerScript>();
	}

	// Prefabs of the floor and spike pieces: a body, a sprite and a box. RunnerContacts works out
	// their contacts; their colliders are off so that ray tests (a coin's line of sight) see only the players.
	static GameObject Piece(string name, float scale, bool sprite = true) {
		GameObject o = Engine.Prefab(new GameObject(name));
		o.transform.localScale = Vector3.one * scale;
		if (sprite) o.AddComponent<SpriteRenderer>();
		o.AddComponent<Rigidbody2D>().isKinematic = true;
		o.AddComponent<BoxCollider2D>().enabled = false;
		o.AddComponent<ObjBaked>();
		return o;
	}

	// A coin or a duplicator: its sprite is a child (a coin's flies to the player when taken).
	static GameObject Interactive(string name, InteractiveObject.ObjectType type) {
		GameObject o = Piece(name, 1f, false);
		Child(name + "Sprite", o.transform).AddComponent<SpriteRenderer>();
		o.AddComponent<InteractiveObject>().type = type;
		return o;
	}

	static ExplosionObj Explosion(string name) {
		GameObject o = Inactive(name, null);
		ExplosionObj e = o.AddComponent<ExplosionObj>();
		e.t1 = Sprite(name + "A", o.transform);
		e.t2 = Sprite(name + "B", o.transform);
		return e;
	}

	static RectTransform UIObject(string name, Transform parent) {
		return Child(name, parent).AddComponent<Image>().rectTransform;
	}

	static Text UIText(string name, Transform parent, string text) {
		Text t = Child(name, parent).AddComponent<Text>();
		t.rectTransform.localScale = Vector3.one;
		t.text = text;
		return t;
	}

	static GameObject UIButton(string name, Transform parent, float x, float y) {
		GameObject o = UIObject(name, parent).gameObject;
		o.transform.position = new Vector3(x, y, 0f);
		o.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		o.AddComponent<UnityEngine.UI.Button>();
		return o;
	}
}

/// <summary>
/// The engine's part for the runner: the contacts that the physics stand-in does not simulate,
/// worked out each fixed step from where the game put its pieces. A player by a floor piece is held
/// against its side and touches it; a player overlapping a spike, a coin, a duplicator or the other
/// twin gets the collision or trigger messages a physics engine would send, on entering and leaving.
/// </summary>
public class RunnerContacts : MonoBehaviour {
	public SceneScript scene;
	// Half the size of a piece's box per unit of scale (tiles are 1.14 scale units apart).
	const float pieceHalf = 0.57f, coinHalf = 0.03f, doublerHalf = 0.4f;
	class Contact { public PlayerScript player; public GameObject other; public bool collision; }
	Dictionary<string, Contact> touching = new Dictionary<string, Contact>();
	Dictionary<string, Contact> now;

	void FixedUpdate() {
		if (scene == null) return;
		now = new Dictionary<string, Contact>();
		PlayerScript[] players = { scene.playerObject, scene.playerCloneObject };
		foreach (PlayerScript p in players) {
			// A kinematic body (a dead player) gets no contacts with the static pieces.
			if (p == null || !p.coll2D.enabled || p.rb2d.isKinematic) continue;
			float half = Half(p);
			Floor(p, half);
			foreach (Transform t in scene.panelSpikes.transform) {
				if (t.gameObject.activeSelf && Overlap(p, half, t.position, t.lossyScale * pieceHalf)) Touch(p, t.gameObject, true);
			}
			foreach (Transform t in scene.panelDynamic.transform) {
				InteractiveObject o = t.GetComponent<InteractiveObject>();
				if (o == null || !t.gameObject.activeSelf) continue;
				float h = o.type == InteractiveObject.ObjectType.Coin ? coinHalf : doublerHalf * t.lossyScale.x;
				if (Overlap(p, half, t.position, new Vector3(h, h, 0f))) Touch(p, t.gameObject, false);
			}
		}
		PlayerScript a = scene.playerObject, b = scene.playerCloneObject;
		if (a != null && b != null && a.coll2D.enabled && b.coll2D.enabled && Overlap(a, Half(a), b.trans.position, Vector3.one * Half(b))) {
			Touch(a, b.gameObject, true);
			Touch(b, a.gameObject, true);
		}
		foreach (KeyValuePair<string, Contact> c in touching) {
			if (now.ContainsKey(c.Key) || !c.Value.player || !c.Value.other) continue;
			if (c.Value.collision) c.Value.player.SendMessage("OnCollisionExit2D", Hit(c.Value.other), SendMessageOptions.DontRequireReceiver);
			else c.Value.other.SendMessage("OnTriggerExit2D", c.Value.player.coll2D, SendMessageOptions.DontRequireReceiver);
		}
		touching = now;
	}

	static float Half(PlayerScript p) {
		return p.trans.lossyScale.x * ((BoxCollider2D)p.coll2D).size.x / 2f;
	}

	// Holds the player against the side of the floor piece level with it (none over a hole).
	void Floor(PlayerScript p, float half) {
		Vector2 pos = p.rb2d.position;
		foreach (Transform t in scene.panelFloor.transform) {
			if (!t.gameObject.activeSelf || Mathf.Abs(pos.y - t.position.y) > t.lossyScale.y * pieceHalf) continue;
			float face = t.lossyScale.x * pieceHalf + half, side = pos.x < 0f ? -1f : 1f;
			if (Mathf.Abs(pos.x) > face + 0.002f) continue;
			if (Mathf.Abs(pos.x) < face) {
				p.rb2d.position = new Vector2(side * face, pos.y);
				if (p.rb2d.velocity.x * side < 0f) p.rb2d.velocity = new Vector2(0f, p.rb2d.velocity.y);
			}
			Touch(p, t.gameObject, true);
			return;
		}
	}

	static bool Overlap(PlayerScript p, float half, Vector3 at, Vector3 extents) {
		Vector2 pos = p.rb2d.position;
		return Mathf.Abs(pos.x - at.x) < half + Mathf.Abs(extents.x) && Mathf.Abs(pos.y - at.y) < half + Mathf.Abs(extents.y);
	}

	// Enter messages for a contact that was not there at the last step.
	void Touch(PlayerScript p, GameObject other, bool collision) {
		string key = p.GetInstanceID() + ":" + other.GetInstanceID();
		now[key] = new Contact { player = p, other = other, collision = collision };
		if (touching.ContainsKey(key)) return;
		if (collision) p.SendMessage("OnCollisionEnter2D", Hit(other));
		else other.SendMessage("OnTriggerEnter2D", p.coll2D);
	}

	static Collision2D Hit(GameObject other) {
		return new Collision2D { collider = other.GetComponent<Collider2D>() };
	}
}
