using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// This class defines our game's economy, which includes virtual goods, virtual currency
/// and currency packs.
/// </summary>
public class PicrossAssets : IStoreAssets {
	/// <summary>
	/// see parent.
	/// </summary>
	public int GetVersion() {
		// Soomla compares this number with the stored asset version. Raise it whenever goods or
		// categories change so the stored metadata is replaced.
		return 0;
	}
	
	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCurrency[] GetCurrencies() {
		// There are no virtual currencies. Both goods are bought with real money through the
		// market, so the currency pack list is empty too.
		return new VirtualCurrency[]{
		};
	}
	
	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualGood[] GetGoods() {
		// A good must be listed here for the store to know it. GENERAL_CATEGORY refers to both
		// goods by item id.
		return new VirtualGood[] {NO_ADDS,STARS_3_GOOD };
	}
	
	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] {
		};
	}
	
	/// <summary>
	/// see parent.
	/// </summary>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{GENERAL_CATEGORY};
	}
	
	/** Static Final Members **/
	
	public const string NO_ADDS_PRODUCT_ID    = "com.calralor.logicart.no_ads";
	/// <summary>
	/// Item ids double as market product ids. StoreEventHandler compares purchases against these
	/// constants, so renaming one changes which purchases it handles.
	/// </summary>
	public const string MAGIC_STARS_3_PRODUCT_ID    = "com.calralor.logicart.stars_3";

	/** GOOD Definitions **/	
	
	public static VirtualGood NO_ADDS = new LifetimeVG(
	                                                           "No Ads", 										// name
	                                                           "Test purchase of MANAGED item.",							// description
	                                                           NO_ADDS_PRODUCT_ID,										// item id
	                                                           new PurchaseWithMarket(new MarketItem(NO_ADDS_PRODUCT_ID, MarketItem.Consumable.NONCONSUMABLE, 1.99)));  // the way this virtual good is purchased

	/// <summary>
	/// A SingleUseVG can be bought again and again, with each purchase adding to its balance.
	/// NO_ADDS is a LifetimeVG and is owned once.
	/// </summary>
	public static VirtualGood STARS_3_GOOD = new SingleUseVG(
	                                                         "3 Magic Stars", 										// name
	                                                         "Customers buy a double portion on each purchase of this cake",							// description
	                                                         MAGIC_STARS_3_PRODUCT_ID,										// item id
	                                                         new PurchaseWithMarket(MAGIC_STARS_3_PRODUCT_ID,0.99));  // the way this virtual good is purchased
	
	
	/** Virtual Categories **/
	// The purpose of virtual categories is to aid the
	// developer in organizing his virtual goods in
	// groups. Such grouping is useful when displaying
	// the goods in a list   
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
	                                                                     "General", new List<string>(new string[] {NO_ADDS_PRODUCT_ID,MAGIC_STARS_3_PRODUCT_ID})
	                                                                     );
}
