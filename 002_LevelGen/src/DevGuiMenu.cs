/*
 * Menu-scene version of the debug overlay. It has an open/close button and, when open, buttons
 * that switch MainMenuTwins' play-button animation and remove this component. Drawing needs
 * devGuiOn, which starts false; the open state and the FPS switch are static and shared across
 * instances.
 */
using UnityEngine;

public class DevGuiMenu : MonoBehaviour {

	bool devGuiOn = false;
	private static bool devGuiOpened = false;
	private static bool showFPS = false;
	public static bool enableParticles = true;
	
	// How often should the number update?
	private float 	updateRate = 4.0f;  // 4 updates per sec.
	
	private int  	frameCount = 0;
	private float  	dt = 0.0f;
	private float	fps = 0.0f;
	
	GameScript game;SceneScript scene;

	bool scaled=false;
	
	/// <summary>
	/// Quarter-second FPS sampling that carries the leftover time into the next interval.
	/// </summary>
	void Update () {
		if(showFPS){
			frameCount++;
			dt += Time.deltaTime;
			if( dt > 1.0/updateRate )
			{
				fps = frameCount/dt ;
				frameCount = 0;
				dt -= 1.0F/updateRate;
			}
		}
	}
	
	void Start () {

		game = FindObjectOfType<GameScript>();
		scene = FindObjectOfType<SceneScript>();
		SetParticles(enableParticles);

	}

	void OnGUI(){
		if(devGuiOn){
			
			//----------------------Vertical Parent------------------------------------
			
			GUI2.ScaleGUI(500);
			GUILayout.BeginVertical();
			
			//---------------------First Horizontal-------------------------------------
			GUILayout.BeginHorizontal();
			
			if(GUILayout.Button((devGuiOpened ? "Close" : "Open Dev GUI")))
			{
				devGuiOpened = !devGuiOpened;
				
			}
			GUILayout.EndHorizontal ();

			if (devGuiOpened) {
				GUILayout.BeginHorizontal ();

				if (devGuiOpened) {
	
					// Needs a MainMenuTwins in the scene. The label shows the mode before the
					// click, which toggles it between 0 and 1 and replays the animation.
					if(GUILayout.Button ("PlayAnim: " + MainMenuTwins.menuAnim)){
						FindObjectOfType<MainMenuTwins>().ChangeAnimation();
					}
					if (GUILayout.Button ("SwitchMusic")) {
					}

					// TURN OFF GUI
					if (GUILayout.Button ("GUI Off")) {
						devGuiOn = false;
						Destroy (this);
					}

				}
				
				GUILayout.EndHorizontal ();
				
			}
			
			GUILayout.EndVertical();
		}
	} 
	
	void SetParticles(bool en){
		enableParticles = en;
	}
}
