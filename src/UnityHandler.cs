/*
 * Credits in-app purchases identified by SKU_ID. Awake reads a pending purchase id from the
 * PlayerPrefs key purchase_id and passes it to PurchaseSuccess unless it is -1. PurchaseSuccess
 * sorts the SKU into bucks or golds, looks up the matching static Currency row through
 * SkuID_To_ID, logs analytics, and dispatches actions that add that currency and refresh the shown
 * amounts.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class UnityHandler : MonoBehaviour {
	static UnityHandler instance;
	/// <summary>
	/// Of this table, PurchaseSuccess uses only the keys, to classify a SKU. The amount credited
	/// comes from the Currency data row.
	/// </summary>
	public Dictionary<SKU_ID, int> SkuID_To_Golds = new Dictionary<SKU_ID, int>(){
		{SKU_ID.golds1_99, 10},
		{SKU_ID.golds4_99, 25},
		{SKU_ID.golds9_99, 60},
		{SKU_ID.golds19_99, 125},
		{SKU_ID.golds49_99, 325},
		{SKU_ID.golds99_99, 700}
	};

	public Dictionary<SKU_ID, int> SkuID_To_Bucks = new Dictionary<SKU_ID, int>(){
		{SKU_ID.bucks1_99, 200},
		{SKU_ID.bucks4_99, 500},
		{SKU_ID.bucks9_99, 1200},
		{SKU_ID.bucks19_99, 2500},
		{SKU_ID.bucks49_99, 6500},
		{SKU_ID.bucks99_99, 14000}
	};
	
	/// <summary>
	/// Every SKU in the two tables above needs an entry here, or the lookup in PurchaseSuccess
	/// throws.
	/// </summary>
	public Dictionary<SKU_ID, string> SkuID_To_ID = new Dictionary<SKU_ID, string>(){
		{SKU_ID.bucks1_99, "Bucks_01"},
		{SKU_ID.bucks4_99, "Bucks_02"},
		{SKU_ID.bucks9_99, "Bucks_03"},
		{SKU_ID.bucks19_99, "Bucks_04"},
		{SKU_ID.bucks49_99, "Bucks_05"},
		{SKU_ID.bucks99_99, "Bucks_06"},
		
		{SKU_ID.golds1_99, "Golds_01"},
		{SKU_ID.golds4_99, "Golds_02"},
		{SKU_ID.golds9_99, "Golds_03"},
		{SKU_ID.golds19_99, "Golds_04"},
		{SKU_ID.golds49_99, "Golds_05"},
		{SKU_ID.golds99_99, "Golds_06"},
	};
	public static UnityHandler Instance{
		get{
			return instance;
		}
	}
	
	
	void PurchaseSuccess(string id){
		// The pending id is cleared before crediting, so the next Awake does not credit the same
		// purchase again.
		PlayerPrefs.SetInt("purchase_id", -1);
		SKU_ID sku_id = (SKU_ID)int.Parse(id);
		if(SkuID_To_Bucks.ContainsKey(sku_id)){				
			// The smallest bucks pack is the only one that leaves the feature view open.
			if(sku_id != SKU_ID.bucks1_99){
				AndroidJavaManager.CloseFeatureView();
			}
			// First throws if no Currency row has the mapped ID.
			var currency_model = StaticDataManager.Instance.Currency.Data.Where(e=>e.ID == SkuID_To_ID[sku_id]).First();
			FlurryLogger.Instance.Bucks_Out(FlurryType.Buy_Bucks.ToString(), currency_model.count);
			// Purchase-source analytics are sent only when a purchase type was recorded. The type
			// is then cleared so that it is reported once.
			if(!string.IsNullOrEmpty(GameContextModel.BucksPurchaseType)){
				FlurryLogger.Instance.Bucks_Purchased(GameContextModel.BucksPurchaseType, GameContextModel.Instance.GetSetupDayCount(), GameContextModel.Instance.GetCurrentCompleteMissionCount() , sku_id.ToString());
				FlurryLogger.Instance.First_Bucks_Purchased(GameContextModel.BucksPurchaseType, GameContextModel.Instance.GetSetupDayCount(), GameContextModel.Instance.GetCurrentCompleteMissionCount() , sku_id.ToString());
				GameContextModel.BucksPurchaseType = string.Empty;
			}
			new UFAction("Action_AddCurrency").AddProp("Prop_AddCurrency",currency_model).PriorityHigh().Dispatch();
			new UFAction("Action_UpdateCurrencyNum").PriorityHigh().Dispatch();
		}
		else if(SkuID_To_Golds.ContainsKey(sku_id)){
			if(sku_id != SKU_ID.golds1_99){
				AndroidJavaManager.CloseFeatureView();
			}
			var currency_model = StaticDataManager.Instance.Currency.Data.Where(e=>e.ID == SkuID_To_ID[sku_id]).First();
			FlurryLogger.Instance.Golds_Out(FlurryType.Buy_Golds.ToString(), currency_model.count);
			if(!string.IsNullOrEmpty(GameContextModel.GoldsPurchaseType)){
				FlurryLogger.Instance.Golds_Purchased(GameContextModel.GoldsPurchaseType, GameContextModel.Instance.GetSetupDayCount(), GameContextModel.Instance.GetCurrentCompleteMissionCount() , sku_id.ToString());
				FlurryLogger.Instance.First_Golds_Purchased(GameContextModel.GoldsPurchaseType, GameContextModel.Instance.GetSetupDayCount(), GameContextModel.Instance.GetCurrentCompleteMissionCount() , sku_id.ToString());
				GameContextModel.GoldsPurchaseType = string.Empty;
			}
			new UFAction("Action_AddCurrency").AddProp("Prop_AddCurrency",currency_model).PriorityHigh().Dispatch();	
			new UFAction("Action_UpdateCurrencyNum").PriorityHigh().Dispatch();
		}
		
		// Logged for every parsed SKU, including one found in neither table, which gets no
		// currency.
		FlurryLogger.Instance.Pay_Purchased(sku_id.ToString());
	}
	
	void Awake(){
		instance = this;
		int id = PlayerPrefs.GetInt("purchase_id", -1);
		
		Debug.Log("###### c# PurchaseSuccess:" + id);
		Debug.Log("###### c# bucks1:" +GameContextModel.Instance.bucks);
		Debug.Log("###### c# golds1:" +GameContextModel.Instance.golds);
		
		if(id != -1){
			PurchaseSuccess(id.ToString());
		}
		
		Debug.Log("###### c# bucks2:" +GameContextModel.Instance.bucks);
		Debug.Log("###### c# golds2:" +GameContextModel.Instance.golds);
	}
	
	
}
