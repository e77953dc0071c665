// The racing game's scenes for the start: only the objects and fields its scripts read.
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Each of these nine names gets one start button in the title, in this order.
	/// </summary>
	static readonly string[] levels = { "mall", "suburbia", "cemetery", "highway", "square", "oldtown", "desert", "arena", "airport" };

	/// <summary>
	/// Sets the world position, which Unity keeps when a parent is set later. For example,
	/// buttonLeft at (-4,-3,0) under the camera at z -10 ends up with the local position
	/// (-4,-3,10).
	/// </summary>
	static GameObject Obj(string name, Vector3 at, params System.Type[] components) {
		var go = new GameObject(name, components);
		go.transform.position = at;
		return go;
	}

	static Camera MainCamera() {
		// Tagged MainCamera so that Camera.main finds it.
		var cam = Obj("Main Camera", new Vector3(0, 0, -10), typeof(Camera), typeof(clicker)).GetComponent<Camera>();
		cam.tag = "MainCamera";
		cam.orthographic = true;
		return cam;
	}

	// The level menu.
	public static void title() {
		MainCamera();
		var menu = Obj("target", Vector3.zero).AddComponent<menuScroll>();
		// With nine levels there are 11 targets, 0, -10, ... down to -100, but only nine start
		// buttons.
		menu.targets = new float[levels.Length + 2];
		menu.startButtons = new GameObject[levels.Length];
		for (int i = 0; i < menu.targets.Length; i++) menu.targets[i] = -10 * i;
		for (int i = 0; i < levels.Length; i++) {
			// The buttons stack upward from y 10, so start_mall is at y 10 and start_airport at y
			// 18.
			menu.startButtons[i] = Obj("start_" + levels[i], new Vector3(0, 10 + i, 0), typeof(BoxCollider));
			menu.startButtons[i].AddComponent<startButton>().level = levels[i];
		}
		foreach (var forward in new[] { true, false }) {
			var b = Obj(forward ? "forwardButton" : "backwardButton", new Vector3(forward ? 4 : -4, -3, 0), typeof(TextMesh), typeof(BoxCollider), typeof(AudioSource));
			b.AddComponent<menuButton>().forwardButton = forward;
		}
		Obj("escape", Vector3.zero, typeof(escape));
	}

	// A race level: gates, player, texts, touch buttons, props, traffic, the carousel, audio and ads.
	public static void mall() {
		var cam = MainCamera();
		cam.gameObject.AddComponent<getButtons>();
		Obj("buttonLeft", new Vector3(-4, -3, 0), typeof(BoxCollider)).transform.parent = cam.transform;
		Obj("buttonRight", new Vector3(4, -3, 0), typeof(BoxCollider)).transform.parent = cam.transform;
		Obj("core", Vector3.zero, typeof(core));

		var player = Obj("player", Vector3.zero, typeof(BoxCollider), typeof(Rigidbody), typeof(lapCounterPlayer), typeof(carouselCounterPlayer));
		player.tag = "Player";
		var lapTime = Obj("lapTime", Vector3.zero, typeof(TextMesh)).AddComponent<lapTimeTextStatic>();
		for (int i = 0; i < 4; i++) {
			// The four gates sit at x 50 with z 0, 20, 40 and 60, numbered 0 to 3, and all share
			// one lap text.
			var gate = Obj("gate" + i, new Vector3(50, 0, 20 * i), typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource));
			gate.tag = "Checkpoint";
			var c = gate.AddComponent<checkpoint>();
			c.porttinumero = i;
			c.lapText = lapTime;
		}
		Obj("lapCounter", Vector3.zero, typeof(TextMesh), typeof(lapCounterTextMesh));
		Obj("levelName", Vector3.zero, typeof(TextMesh), typeof(levelname));

		var carouselCount = Obj("carouselCount", Vector3.zero, typeof(TextMesh)).AddComponent<carouselCountTextStatic>();
		// The three carousel gates mirror the lap gates at x -50 and share one counter text.
		for (int i = 0; i < 3; i++)
			Obj("carouselGate" + i, new Vector3(-50, 0, 20 * i), typeof(BoxCollider), typeof(MeshRenderer)).AddComponent<checkpointCarousel>().lapText = carouselCount;

		Obj("prop", new Vector3(10, 0, 0), typeof(BoxCollider), typeof(kaatuvainen));
		Obj("heavyProp", new Vector3(12, 0, 0), typeof(BoxCollider), typeof(kaatuvainen)).GetComponent<kaatuvainen>().heavy = true;
		Obj("tank", new Vector3(14, 0, 0), typeof(BoxCollider)).tag = "Tank";

		// The car starts at z -100 with maxDist set to -70.
		var car = Obj("car", new Vector3(0, 0, -100), typeof(Rigidbody), typeof(AudioSource)).AddComponent<linearMovementNPC1>();
		car.maxDist = -70;
		Transform routeStart = Obj("routeStart", new Vector3(100, 0, 0)).transform, routeEnd = Obj("routeEnd", new Vector3(100, 0, 30)).transform;
		// The civilian gets its route through SetRoute, while the shuttle below gets the same two
		// points through its fields. Both start at routeStart.
		var civilian = Obj("civilian", routeStart.position, typeof(NavMeshAgent));
		var loop = civilian.AddComponent<looper>();
		loop.navMeshComponent = civilian.GetComponent<NavMeshAgent>();
		loop.carAI = civilian.AddComponent<civilianAInavmesh>();
		loop.SetRoute(routeStart, routeEnd);
		var shuttle = Obj("shuttle", routeStart.position, typeof(NavMeshAgent)).AddComponent<looper1>();
		shuttle.navMeshComponent = shuttle.GetComponent<NavMeshAgent>();
		shuttle.startTarget = routeStart;
		shuttle.endTarget = routeEnd;

		Obj("music", Vector3.zero, typeof(AudioSource), typeof(myVolume));
		Obj("engineSound", Vector3.zero, typeof(AudioSource), typeof(muteFix));
		Obj("escapeGoTo", Vector3.zero, typeof(escapeGoTo));
		Obj("admobTester", Vector3.zero, typeof(admobTester));
		Obj("scoreSender", Vector3.zero, typeof(HS2), typeof(checkIfScoreSent));
	}

	/// <summary>
	/// These levels build exactly the objects mall builds.
	/// </summary>
	public static void suburbia() { mall(); }
	public static void airport() { mall(); }

	// The customizing screen: leaving it by Escape goes back to the title.
	public static void kustomize() {
		Obj("kustomize", Vector3.zero, typeof(kustomize), typeof(escapeFromSelectionScreen));
	}

	// The intro: loads the title after its delay.
	public static void intro() {
		Obj("loadScene", Vector3.zero, typeof(loadScene));
	}
}
