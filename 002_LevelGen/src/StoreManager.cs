using UnityEngine;
using Soomla.Store;
using Facebook;

/// <summary>
/// Kept alive across scene loads so the store and the Facebook hook are set up once per run.
/// </summary>
public class StoreManager : MonoBehaviour {
	private static StoreEventHandler handler; //  Special code that Soomla uses whenever something is purchased
	private static StoreManager instance =  null;

	void Start () 
	{
		// Start storing stuff
		SoomlaStore.Initialize(new PicrossAssets());
		// Facebook is only initialised when social sharing is switched on.
		if (Constants.SOCIAL_SHARE_ACTIVE)
		{
			FB.Init(SetFBInit, OnHideUnity);
		}

		handler = new StoreEventHandler();
	}

	private void SetFBInit() {
		if(FB.IsLoggedIn) {
		}
	}
	
	private void OnHideUnity(bool isGameShown) {

	}


	private void OnSoomlaStoreInitialized() {
	}

	// Make sure the script survives the change from scene to scene
	void Awake() {
		// The first instance wins; a later copy removes only this component, not its GameObject.
		if ( instance == null ) {
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else {
			Destroy(this);
		}
	}

	void OnDisable() {
	}

}
