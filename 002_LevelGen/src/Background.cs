/*
 * Scrolls a persistent backdrop of stars and clouds and drives the rotate-and-load transition
 * between the menu and the MiniGame scene. Awake keeps one instance across scene loads, and
 * Initialize measures the sprites, builds the two pools and stores a menu scale and a game scale.
 * Each Update follows the camera vertically, slides movingDecoration right by currentMovingSpeed
 * and calls CreateDecorations, which fills the strip ahead of its edge from the pools. Each load
 * of a scene other than MiniGame snaps the backdrop back to its menu pose and wires that scene's
 * play button to PlayPressed, which animates, plays sounds and starts the delayed load.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class Background : MonoBehaviour {

	//----------------------------------Public vars--------------------------------:

	public Transform movingDecoration;
	/// <summary>
	/// Set on every load of a scene other than MiniGame, and true only when that scene is
	/// EndGameMenu.
	/// </summary>
	public static bool lastSceneWasEndGame = false;
	public GameObject gradientForRotation,YellowForRotation;
	public string menuSceneLoadingButton;

	//----------------------Instantiate props--------------------:
	public GameObject starPrefab, cloudPrefab;
	public GameObject panelStars,panelClouds;
	
	//---------------------Instantiate config--------------------:
	float currentMovingSpeed = 0.2f;
	public float movingSpeed = 0.2f;
	public float movingSpeedInGame = 0.2f;
	SimpleStaticPool poolStars,poolClouds;
	float nextStarPos = 5f,nextCloudPos = 5f;
	float starSpawnProbability = 0.85f,cloudSpawnProbability = 0.2f;
	ValueRange starScale = new ValueRange(0.15f,0.5f),starHPos=new ValueRange(0.1f,0.8f),
	starVSeparation=new ValueRange(0.1f,0.5f),cloudVSeparation = new ValueRange(0.3f,1f),
	cloudHPos=new ValueRange(-0.85f,-0.2f),cloudScale=new ValueRange(0.008f,0.03f),cloudSmallRange = new ValueRange(0.5f,0.7f);
	float cloudVSmallSeparationPorbability = 0.1f,cloudVSmallSeparationMult=0.1f,cloudSmallProbability=0.2f;
	

	//-------------------------Platform Animation settings----------------------:
	Vector3 scaleForGame,scaleForMenu;
	
	
	float GetSpawningPosX(){
		return -movingDecoration.localScale.x/2f+1f;
	}
	
	//------------------Private Vars-----------------------------
	float starWidth,cloudWidth,cloudHeight;
	float initiated;
	Transform mainCamera;
	Vector3 decorationInitPosition;
	bool isLoading=false;
	bool initialized;
	Vector3 lastCameraPosY;

	/// <summary>
	/// Must run before OnLevelWasLoaded does anything, and the initialized flag enforces this.
	/// Sprite widths add the screen aspect: a sprite 1 unit wide at 100 pixels per unit on a 16:9
	/// screen gives 1/100*10 + 1.78 = 1.88.
	/// </summary>
	public void Initialize(){
		initialized = true;
		float aspect = (float)Screen.width/(float)Screen.height;
		
		SpriteRenderer starSprite = starPrefab.GetComponent<SpriteRenderer>();
		starWidth = starSprite.sprite.bounds.size.x/starSprite.sprite.pixelsPerUnit * 10f +  1f * aspect;
		
		SpriteRenderer cloudSprite = cloudPrefab.GetComponent<SpriteRenderer>();
		cloudWidth = cloudSprite.sprite.bounds.size.x/cloudSprite.sprite.pixelsPerUnit * 10f +  1f * aspect;
		
		currentMovingSpeed = movingSpeed;
		
		poolStars = new SimpleStaticPool(15,starPrefab,panelStars);
		poolClouds = new SimpleStaticPool(10,cloudPrefab,panelClouds);

		// scaleForGame is taken from the unscaled transform before the menu scale shrinks it to
		// 70%. With scale 1 and aspect 0.5625, the game scale is 0.5625 and the menu scale 0.7.
		scaleForGame = transform.localScale * aspect;
		transform.localScale = scaleForMenu = transform.localScale * .7f;
		decorationInitPosition = movingDecoration.localPosition;
	}
	
	
	#region unity_calls
	
	ObjBaked GetStar(){
		
		return poolStars.GetFromPool();
	}
	
	ObjBaked GetCloud(){
		return poolClouds.GetFromPool();
	}
	
	/// <summary>
	/// The decoration moves right, so botEdge = -x keeps falling. Each loop steps its cursor down
	/// by a gap drawn from its separation range until the cursor passes botEdge, rolling a spawn
	/// chance at each step, so the strip just ahead of the edge stays filled.
	/// </summary>
	void CreateDecorations(){
		float botEdge = -movingDecoration.localPosition.x;
		
		while(botEdge<nextStarPos){
			if(UnityEngine.Random.Range(0f,1f)<starSpawnProbability){
				ObjBaked star = GetStar();
				star.trans.localPosition = new Vector2(nextStarPos-starWidth-1f,starHPos.GetFloatRandom());
				// Height sets size: the range term is multiplied by y over starHPos.max, so a star
				// at 0.8 gets the whole term and one at 0.4 gets half, on top of starScale.min.
				star.trans.localScale = Vector3.one * (starScale.GetFloatValue()*(star.trans.localPosition.y/starHPos.max)+starScale.min);
			}
			nextStarPos-=starVSeparation.GetFloatRandom();
		}
		
		while(botEdge<nextCloudPos){
			if(UnityEngine.Random.Range(0f,1f)<cloudSpawnProbability){
				ObjBaked cloud = GetCloud();
				cloud.trans.localPosition = new Vector2(nextCloudPos-cloudWidth-1f,cloudHPos.GetFloatRandom());
				// cloudHPos is negative, so y over its max of -0.2 runs from 1 at -0.2 to 4.25 at
				// -0.85, which makes lower clouds larger.
				Vector3 scale = Vector3.one * (cloudScale.GetFloatValue()*(cloud.trans.localPosition.y/cloudHPos.max)+cloudScale.min);
				// One cloud in five has only its width multiplied by a factor from
				// cloudSmallRange; its height is unchanged.
				if(UnityEngine.Random.Range(0f,1f)<cloudSmallProbability) scale.x*=cloudSmallRange.GetFloatRandom();
				cloud.trans.localScale = scale;
			}
			// One gap in ten is only a tenth as wide, which groups clouds together.
			nextCloudPos-=cloudVSeparation.GetFloatRandom() * (UnityEngine.Random.Range(0f,1f)<cloudVSmallSeparationPorbability ? cloudVSmallSeparationMult : 1f);
		}
		
		
		//if the pivot is too huge (after many time, reset it for being inconsistent)
		if(botEdge<-1000f) ResetPosition();
		
		
	}
	
	/// <summary>
	/// Pulls movingDecoration back to its start and adds the same distance to every pooled star and
	/// cloud, so the two moves cancel for objects it carries. Null pool slots are skipped, and both
	/// spawn cursors restart at 0.
	/// </summary>
	void ResetPosition(){
		ObjBaked[] stars = poolStars.GetObjects();
		ObjBaked[] clouds = poolClouds.GetObjects();
		
		Vector3 difference = movingDecoration.localPosition-decorationInitPosition;
		movingDecoration.localPosition = decorationInitPosition;
		
		for(int i=0;i<stars.Length;i++){
			if(stars[i]!=null) stars[i].trans.localPosition += difference;
		}

		for(int i=0;i<clouds.Length;i++){
			if(clouds[i]!=null) clouds[i].trans.localPosition += difference;
		}
		
		nextStarPos = 0f;nextCloudPos = 0f;
	}
	
	
	/// <summary>
	/// Destroy takes effect at frame end, so the extra copy is also disabled to keep it from
	/// running Start and Update in the meantime. The surviving instance is kept across scene loads.
	/// </summary>
	void Awake(){
		if(FindObjectsOfType(GetType()).Length>1){
			Destroy(gameObject);
			enabled=false;
		}
		else{
			DontDestroyOnLoad(this);
		}
	}
	
	// Use this for initialization
	void Start () {
		Initialize();
	}
	
	/// <summary>
	/// Each non-MiniGame scene needs an object tagged menuSceneLoadingButton that has a Button, and
	/// PlayPressed is added to it as a listener on every load.
	/// </summary>
	void OnLevelWasLoaded(int level){
		if(!initialized)return;

		isLoading=false;
		mainCamera = Camera.main==null ? null : Camera.main.transform;
		FollowCamera();
		if(Application.loadedLevelName!="MiniGame")
		{
			if(Application.loadedLevelName=="EndGameMenu"){
				lastSceneWasEndGame=true;
			}
			else{
				lastSceneWasEndGame=false;
			}
			RotateToMenu();
			AccelerateToMenu();
			 var buttonPlay = GameObject.FindGameObjectWithTag(menuSceneLoadingButton);
			 buttonPlay.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(PlayPressed);

		}
		
	}
	
	// Update is called once per frame
	void Update () {
		FollowCamera();
		movingDecoration.localPosition+=Vector3.right * currentMovingSpeed * Time.deltaTime;
		CreateDecorations();
	}
	
	void FollowCamera(){
		if(mainCamera!=null){
			// Only y tracks the camera; x and z stay pinned at zero.
			transform.position = new Vector3(0f,mainCamera.position.y,0f);
		}
	}

	void RotateToGame(){
		// A quarter turn clockwise over 0.75 s. The two rotation overlays are hidden only once the
		// turn ends.
		transform.DORotate(Vector3.forward * -90f,0.75f).SetEase(Ease.Linear).OnComplete(()=>{
			gradientForRotation.SetActive(false);
			YellowForRotation.SetActive(false);

		});
		transform.DOScale(scaleForGame,.75f).SetEase(Ease.Linear);
	}

	void RotateToMenu(){
		YellowForRotation.SetActive(true);
		gradientForRotation.SetActive(true);
		// These are zero-duration tweens, so the menu pose applies at once and the ease has no
		// effect.
		transform.DORotate(Vector3.zero,0f).SetEase(Ease.InOutBack);
		transform.DOScale(scaleForMenu,0f).SetEase(Ease.InOutBack);
	}

	void AccelerateToGame(){
		// Speed ramps to movingSpeedInGame over 1 s, while AccelerateToMenu uses 0 s and jumps at
		// once.
		DOTween.To(()=>currentMovingSpeed,x=>currentMovingSpeed=x, movingSpeedInGame, 1f);
	}

	void AccelerateToMenu(){
		DOTween.To(()=>currentMovingSpeed,x=>currentMovingSpeed=x, movingSpeed, 0f);
	}

	public void PlayPressed(){
		RotateToGame();
		AudioManager.Instance.PlayOne(AudioClips.Clip.ButtonPlay);
		AudioManager.Instance.PlayOne(AudioClips.Clip.ScreenRotate);
		// The 0.8 s hold outlasts the 0.75 s rotation, so MiniGame activates only after the turn
		// ends.
		StartCoroutine(LoadingLevel("MiniGame",0.8f,AccelerateToGame));
		
	}

	public void MenuPressed(){
		StartCoroutine(LoadingLevel("MainMenu",0f,AccelerateToMenu));
		RotateToMenu();
	}

	/// <summary>
	/// The scene loads in the background with activation held. The time check runs right after the
	/// load starts, so any positive onTime waits the full onTime in scaled time, and 0 skips the
	/// wait. cb runs in the same step that allows activation.
	/// </summary>
	IEnumerator LoadingLevel(string levelName, float onTime,Action cb){
		isLoading=true;
		float started = Time.realtimeSinceStartup;
		AsyncOperation levelLoadedAsync = Application.LoadLevelAsync(levelName);
		levelLoadedAsync.allowSceneActivation=false;
		if(Time.realtimeSinceStartup-started<onTime)yield return new WaitForSeconds(onTime);
		levelLoadedAsync.allowSceneActivation=true;
		levelLoadedAsync=null;
		if(cb!=null) cb();
		isLoading=false;
	}
	
	#endregion

}
