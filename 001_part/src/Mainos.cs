/*
 * Manages advertising: a top banner through the Google Mobile Ads BannerView, and full-screen ads
 * shown through UnityAdsHelper. A PlayerPrefs value "PakoPremium" equal to 1 makes LuoBanneri,
 * NaytaBanneri and NaytaInterstitiaali return early. All state is static, so every caller shares
 * one banner and one limiter counter. The limiter counts ad requests and records in the
 * "MainosRajoite" pref when the cap is hit. NollaaRajoitin then drains the counter over later
 * games.
 */
using UnityEngine;
using GoogleMobileAds.Api;
 public static class Mainos {
  public static InterstitialAd interstitial;
  public static AdRequest interstitialRequest;
  public static BannerView bannerView;
  public static AdRequest bannerRequest;
  public static string bannerId = "YOUR_ADMOB_BANNER_ID";
  public static string interstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";
  public static int interstitiaaliLaskuri;
  public static float maxAdsInARow = 3f;
  public static float maxGamesInARow = 6f;
  public static float rajoitin;
  
  
  /// <summary>
  /// Builds the banner only while bannerView is null, loads it and hides it at once, so it appears
  /// only after NaytaBanneri.
  /// </summary>
  public static void LuoBanneri() {
          if(PlayerPrefs.GetInt("PakoPremium")==1)
      return;
    if(bannerView == null){
    bannerView = new BannerView(bannerId, AdSize.Banner,AdPosition.Top);
    
    // Create an empty ad   request.
   bannerRequest= new AdRequest.Builder().Build();
   // Load the Banner with the request.
    bannerView.LoadAd(bannerRequest);
    PiilotaBanneri();
    }
  }
  
    public static void PiilotaBanneri() {
      if(bannerView!= null){
      bannerView.Hide();
      
      }
  }
  
  public static void NaytaBanneri() {
    if(PlayerPrefs.GetInt("PakoPremium")==1)
      return;
    if(bannerView!= null){
      bannerView.Show();
      
      }
  }
  
    public static void TuhoaBanneri() {
      if(bannerView!= null){
      bannerView.Destroy();
        
      }
  }
  
  public static void LuoInterstitiaali() {
  if(PlayerPrefs.GetInt("PakoPremium")==1){
      return;
  }
  }
  
  public static void NaytaInterstitiaali() {
     if(PlayerPrefs.GetInt("PakoPremium")==1){
      return;
    
    }
    if (UnityAdsHelper.isReady())
						{
							
							UnityAdsHelper.ShowAd();
						}
  }
  
    /// <summary>
    /// Counts the request in Rajoita whether or not an ad was ready to show.
    /// </summary>
    public static  void PyydaInterstitiaali(){
     if (UnityAdsHelper.isReady())
						{
							
							UnityAdsHelper.ShowAd();
						}
    Rajoita();
     
  }
  
  public static void TuhoaInterstitiaali() {
    if(interstitial!= null){
      interstitial.Destroy();
      
      }
  }
  
  /// <summary>
  /// Each call adds one; with maxAdsInARow 3, the third call clamps rajoitin at 3 and sets
  /// MainosRajoite to 1.
  /// </summary>
  public static void Rajoita() {
  
    rajoitin += 1;
    if(rajoitin >= maxAdsInARow) {
      rajoitin = maxAdsInARow;
      PlayerPrefs.SetInt("MainosRajoite",1);
    }
    Debug.Log("rajoitin: " + rajoitin);
  }
  
  /// <summary>
  /// Does nothing until the cap was reached; then each call subtracts 3 / 6 = 0.5, so six calls
  /// bring 3 back to 0 and clear MainosRajoite.
  /// </summary>
  public static void NollaaRajoitin() {
 if(PlayerPrefs.GetInt("MainosRajoite") < 1)
    return;
    rajoitin -= ( maxAdsInARow / maxGamesInARow );
  Debug.Log("rajoitin1: " + rajoitin + " miinustaja oli: " + (maxAdsInARow / maxGamesInARow));
    if(rajoitin <= 0) {
      rajoitin = 0;
      PlayerPrefs.SetInt("MainosRajoite",0);
    }
    Debug.Log("rajoitin: " + rajoitin);
  }
  
}
