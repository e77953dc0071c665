using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

public class LocalStoreInfo {	
	public static int CurrencyBalance = 0;
	
	public static Dictionary<string,int> GoodsBalances = new Dictionary<string, int>();	
	
	public static List<VirtualGood> VirtualGoods = null;
	
	public static List<VirtualCurrencyPack> VirtualCurrencyPacks = null;
	
	
	/// <summary>
	/// Refreshes GoodsBalances from StoreInventory for every item in VirtualGoods. VirtualGoods
	/// starts null and must be assigned first. Goods no longer listed keep their old entries.
	/// </summary>
	public static void UpdateBalances(){
		
		// Update VirtualGoods Balances
		foreach(VirtualGood g in VirtualGoods){
			GoodsBalances[g.ItemId] = StoreInventory.GetItemBalance(g.ItemId);
		}
	}
	
	/** You can call Init when you are in need to make sure that 
		everything is ok. Since this object will be your local store 
		data representation, whenever you make any operation on the 
		store you have to make sure that the data shown here is up to date.
		Since the core manages all of the important information, you will
		call the Init function every time before you use the data stored here. **/
	public static void Init(){
		UpdateBalances();
	}
}
