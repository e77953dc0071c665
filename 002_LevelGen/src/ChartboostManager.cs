using UnityEngine;
using System;

/// Collects delegate events from the native layers and allows for easy subscriptions/unsubscriptions on the C# side
public class ChartboostManager : MonoBehaviour
{
	// Fired when moreApps has failed to load
	public static event Action didFailToLoadMoreAppsEvent;
	
	// Fired when an interstitial has finished caching
	public static event Action<string> didCacheInterstitialEvent;
	
	// Fired when a moreApps has finished caching
	public static event Action didCacheMoreAppsEvent;
	
	// Fired when an interstitial is finished
	public static event Action<string> didFinishInterstitialEvent;
	
	// Fired when moreApps is finished
	public static event Action<string> didFinishMoreAppsEvent;
	
	// Fired when moreApps is closed
	public static event Action didCloseMoreAppsEvent;
	
	// Fired when an interstitial has failed to be received
	public static event Action<string> didFailToLoadInterstitialEvent;
	
	// Fired when an interstitial is shown
	public static event Action<string> didShowInterstitialEvent;
	
	// Fired when moreApps is shown
	public static event Action didShowMoreAppsEvent;


	/// <summary>
	/// The native layer sends its messages to a GameObject by this exact name, so it is renamed
	/// here and kept across scenes.
	/// </summary>
	void Awake() 
	{
		this.gameObject.name = "ChartboostManager";
		DontDestroyOnLoad( this.gameObject );
	}


	#region MoreApps listeners

	// Fires didFailToLoadMoreAppsEvent
	public void didFailToLoadMoreApps( string empty )
	{
		// Each event is checked for null so a message with no subscribers does nothing.
		if( didFailToLoadMoreAppsEvent != null )
			didFailToLoadMoreAppsEvent();
	}


	// Fires didCacheMoreAppsEvent
	public void didCacheMoreApps( string empty )
	{
		if( didCacheMoreAppsEvent != null )
			didCacheMoreAppsEvent();
	}


	// Fires didFinishMoreAppsEvent
	public void didFinishMoreApps( string param )
	{
		if( didFinishMoreAppsEvent != null )
			didFinishMoreAppsEvent( param );
	}


	// Fires didCloseMoreAppsEvent
	public void didCloseMoreApps( string empty )
	{
		if( didCloseMoreAppsEvent != null )
			didCloseMoreAppsEvent();
	}


	// Fires didShowMoreAppsEvent
	public void didShowMoreApps( string empty )
	{
		if( didShowMoreAppsEvent != null )
			didShowMoreAppsEvent();
	}

	#endregion


	#region Interstitial listeners

	// Fires didCacheInterstitialEvent
	public void didCacheInterstitial( string location )
	{
		if( didCacheInterstitialEvent != null )
			didCacheInterstitialEvent( location );
	}


	// Fires didFailToLoadInterstitialEvent
	public void didFailToLoadInterstitial( string location )
	{
		if( didFailToLoadInterstitialEvent != null )
			didFailToLoadInterstitialEvent( location );
	}


	// Fires didShowInterstitialEvent
	public void didShowInterstitial( string location )
	{
		if( didShowInterstitialEvent != null )
			didShowInterstitialEvent( location );
	}


	// Fires didFinishInterstitialEvent
	public void didFinishInterstitial( string param )
	{
		if( didFinishInterstitialEvent != null )
			didFinishInterstitialEvent( param );
	}

	#endregion


}
