/*
 * Reacts to completed store purchases by updating player data and whatever matching objects are
 * live in the current scene. The constructor subscribes to the market purchase event and the
 * finalizer removes that subscription. Buying the no-ads item disables ads and notifies the HUD
 * menu. Buying the three-star item adds three magic brushes, refreshes the magic button's count,
 * closes the open popup and unpauses the game.
 */
using System.Collections.Generic;
using Soomla.Store;

public class StoreEventHandler {

	public StoreEventHandler () {
		StoreEvents.OnMarketPurchase += onMarketPurchase;
	}

	~StoreEventHandler () {
		StoreEvents.OnMarketPurchase -= onMarketPurchase;
	}


	
	public void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken,Dictionary<string, string> pJesaisPas) {
		
		if (pvi.ItemId == PicrossAssets.NO_ADDS_PRODUCT_ID) {
			
			PlayerInfo.Instance.disableAds();
			object menu = UnityEngine.Object.FindObjectOfType(typeof(HUDMenu));
			// Each scene object is looked up by type and can be absent from the loaded scene, so
			// its update is simply skipped when the lookup returns null.
			if(menu != null){
				((HUDMenu)menu).removeAdJustBought();
			}
			
		} else if(pvi.ItemId == PicrossAssets.MAGIC_STARS_3_PRODUCT_ID) {
			PlayerInfo.Instance.addMagicPaintBrush(3);
			object btMagic = UnityEngine.Object.FindObjectOfType(typeof(BtMagic));
			if(btMagic != null){
				((BtMagic)btMagic).label.text = PlayerInfo.Instance.getMagicPaintBrushNumber().ToString();
			}
			object popup = UnityEngine.Object.FindObjectOfType(typeof(PopupManager));
			if(popup != null){
				((PopupManager)popup).closePopup();
			}
			object game = UnityEngine.Object.FindObjectOfType(typeof(Game));
			if(game != null){
				((Game)game).setPause(false);
			}
		}
	}
}
