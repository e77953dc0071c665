/*
 * Debug overlay drawn with immediate-mode GUI and removed in Start unless
 * CommonApp.isDebugEnabled. Its buttons flip static switches on SceneScript, raise the current
 * level's difficulty, and add or end a twin player through the GameScript and SceneScript found in
 * Start. The open state and the FPS switch are static, so they carry over to later instances;
 * Update samples the frame rate for the FPS label that OnGUI draws.
 */
using UnityEngine;

public class DevGui : MonoBehaviour {

	private bool devGuiOn = true;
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

	void Update () {
		if(showFPS){
			frameCount++;
			dt += Time.deltaTime;
			// Samples every quarter second and subtracts the interval rather than zeroing it, so
			// leftover time carries over: 15 frames in 0.26 s gives about 57.7 fps, with 0.01 s
			// kept.
			if( dt > 1.0/updateRate )
			{
				fps = frameCount/dt ;
				frameCount = 0;
				dt -= 1.0F/updateRate;
			}
		}
	}

	void Start () {
		if(CommonApp.isDebugEnabled){
			game = FindObjectOfType<GameScript>();
			scene = FindObjectOfType<SceneScript>();
			SetParticles(enableParticles);
		}
		else{
			devGuiOn = false;
			Destroy(this);
		}
	}

	void OnGUI(){
		if(devGuiOn){

			//----------------------Vertical Parent------------------------------------

			GUI2.ScaleGUI(500);
			GUILayout.BeginVertical();

			//---------------------First Horizontal-------------------------------------
			GUILayout.BeginHorizontal();
			
			// Every BeginHorizontal below has its EndHorizontal in the same branch, because
			// GUILayout needs balanced groups.
			if(GUILayout.Button((devGuiOpened ? "Close" : "Open Dev GUI")))
			{
				devGuiOpened = !devGuiOpened;

			}
			if(devGuiOpened){

				// FPS
				if(GUILayout.Button((!showFPS ? "FPS: Off" : "FPS: On")))
				{
					showFPS = !showFPS;
				}

				// PARTICLES
				if(GUILayout.Button("Party: " + (enableParticles ? "On" : "Off"))){
					SetParticles(!enableParticles);
				}

				// LEVEL UP
				if(GUILayout.Button("+Level: " + (game.currentLevel.Difficulty * 100f).ToString("F1") + "%"))
				{
					game.currentLevel.AddDifficulty(0.1f);
				}

			}
			GUILayout.EndHorizontal();

			//---------------------------- Second Horizontal-------------------------------
			if (devGuiOpened) {
				GUILayout.BeginHorizontal ();

				if (devGuiOpened) {

					// INMUNITY TOGGLE
					if (GUILayout.Button ("Inmunity" + ": " + (SceneScript.playerDeadOnSpike ? "Off" : "On"))) {
						SceneScript.playerDeadOnSpike = !SceneScript.playerDeadOnSpike;
					}
			
				
					// Duplicate
					if (GUILayout.Button ("+Twin")) {
						// Duplicates only when the level is not already in TwinMode.
						if (!game.currentLevel.GetModifier (LevelGen.Level.LevelModifier.TwinMode)) {
							scene.DuplicatePlayer ();
						}
					}

					// Force Gravity Toggle
					if (GUILayout.Button ("+Grav" + ": " + (SceneScript.applyGravityOnSecondJump ? "On" : "Off"))) {
						SceneScript.applyGravityOnSecondJump = !SceneScript.applyGravityOnSecondJump;
					}
					
					// TURN OFF GUI
					if (GUILayout.Button ("GUI Off")) {
						// Destroy is deferred, so clearing devGuiOn also stops drawing in the
						// OnGUI calls still left this frame.
						devGuiOn = false;
						Destroy (this);
					}
				}
				
				GUILayout.EndHorizontal ();

				//----------------------------Third Horizontal-------------------------------
				
				GUILayout.BeginHorizontal ();

				if (devGuiOpened) {

					//OSCILATION TOGGLE	
					if (GUILayout.Button ("Oscillation" + ": " + (!SceneScript.devDisableOscilation ? "On" : "Off"))) {
						SceneScript.devDisableOscilation = !SceneScript.devDisableOscilation;
					}

					// SPIKE TOGGLE	
					if (GUILayout.Button ("Spikes" + ": " + (!SceneScript.devDisableSpikes ? "On" : "Off"))) {
						SceneScript.devDisableSpikes = !SceneScript.devDisableSpikes;
					}
					// End twin mode
					if (GUILayout.Button ("-Twin" + ": ")) {
						scene.EndTwinMode();
					}
				}
				
				GUILayout.EndHorizontal ();
			}

			//----------------------Last Horizontal-------------------------

			if(showFPS){
				GUILayout.BeginHorizontal();
				GUI.color = Color.green;
				// Any value whose ceiling is 58 or more is shown as 60, so 57.7 reads 60.
				GUILayout.Label("FPS: " +  (Mathf.CeilToInt(fps) >= 58 ? 60 : Mathf.CeilToInt(fps))  );
				GUI.color = Color.white;
				GUILayout.EndHorizontal();
			}
			GUILayout.EndVertical();
		}
	} 
	
	void SetParticles(bool en){
		enableParticles = en;
	}
}
