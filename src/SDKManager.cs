/*
 * Handles in-app purchases and their reporting. doPay stores the product ID and its price,
 * encrypted, in PlayerPrefs under "iap_event", then either consumes an already-owned product or
 * starts a purchase. When the purchase flow succeeds, the result handler decrypts that record,
 * sends a purchase event with the price to AppsFlyer, and passes the Google receipt, signature and
 * player data to PlatformScript for verification. Start subscribes the handlers to the purchase
 * manager's static events and starts billing, and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;
using System.Security.Cryptography;
using System.Text;

public class SDKManager : MonoBehaviour
{
	private const int MAX_SDK_NUM = 201;
	private bool isLoginOk = false;

	[HideInInspector]
	public ESDKType m_eSDKType = ESDKType.ESDK_def;

	public string m_packageName = "com.mt.tc.exorcists";

	public void SetSDKType(ESDKType iVal)
	{
		m_eSDKType = iVal;
	}

	void Start()
	{
		ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.Default);

		// These are static events, so OnDestroy must remove each handler, or the event keeps
		// calling a destroyed component.
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;

		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnConnectFinished;
		// Both handlers run on the same connection result, and each one only logs.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
		SA_Singleton<UM_InAppPurchaseManager>.Instance.Init ();
		AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	}
	
	private void OnConnectFinished(UM_BillingConnectionResult result) 
	{ 
		if(result.isSuccess) 
		{ 
			Debug.Log("FMZ_INDO Billing Msg = " + result.message); 
		}else{
			Debug.Log("FMZ_INDO Billing init Failed");
		} 
	}	

	void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
	{
		if (result.isSuccess) {
			AppsFlyer.setCustomerUserID (CGameWorld.MainRole ().GetName ());

			// iap_event
			string jsonIAP = PlayerPrefs.GetString ("iap_event", string.Empty);
			jsonIAP = MTPlatformEnc.Decrypt(jsonIAP);
			OnePF.PlatformJSON obj = new OnePF.PlatformJSON (jsonIAP);
			string productID = obj.ToString ("productId");
			string price = obj.ToString ("price");

			var eventValues = new Dictionary<string, string> ();
			eventValues.Add ("af_currency", "USD");
			// Example: Diamond_300 maps to "4", which is sent as "4.00"; an unlisted product maps
			// to an empty price and is sent as ".00".
			eventValues.Add ("af_revenue", price + ".00");
			eventValues.Add ("af_quantity", "1");
			AppsFlyer.trackRichEvent ("af_purchase", eventValues);

			string receipt = result.Google_PurchaseInfo.originalJson;
			string signature = result.Google_PurchaseInfo.signature;
			string SKU = result.Google_PurchaseInfo.SKU;
			Debug.Log("FMZ_INDO google SKU = " + SKU);

			PlatformJSON extraData = new PlatformJSON ();
			// These fields match the extra data that doPay sends with the purchase request.
			extraData["userId"] = PlatformScript.Instance.UniqueId;
			extraData["serverId"] = CGameWorld.GetApp ().ServerId;
			extraData["roleName"] = CGameWorld.MainRole().GetName ();
			PlatformScript.Instance.doVerifyReceipt("google", extraData.serialized, receipt, signature);
		} else {
			Debug.Log ("FMZ_INDO Purchase Failed");
		}
	}

	void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
	{
		if (result.isSuccess) {
			Debug.Log ("FMZ_INDO Connected");
		} else {
			Debug.Log ("FMZ_INDO Failed to connect");
		}
	}

	void OnDestroy()
	{
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnConnectFinished;
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
	} 

	public void InitSDKType(ESDKType esdkType)
	{
		SetSDKType(esdkType);
		InitSDK();
	}

	public void InitSDK()
	{
		// Each call creates another object, and DontDestroyOnLoad keeps it alive across scene
		// loads.
		GameObject go = new GameObject("Main Camera");
		DontDestroyOnLoad(go);
		
		if (m_eSDKType != ESDKType.ESDK_def)
		{
			go.AddComponent<SDKCallback>();
		}
	}

	/// <summary>
	/// This is an exact, case-sensitive string match. Diamond_1460 and Level Bonus Relic share the
	/// price "16", and any unlisted ID returns an empty string.
	/// </summary>
	public string getPriceByProductID(string productID)
	{
		// 钻石
		if (productID == "Diamond_60")
		{ return "1"; }
		else if (productID == "Diamond_300")
		{ return "4"; }
		else if (productID == "Diamond_660")
		{ return "8"; }
		else if (productID == "Diamond_1460")
		{ return "16"; }
		else if (productID == "Diamond_3360")
		{ return "41"; }
		else if (productID == "Diamond_7200")
		{ return "80"; }
		else if (productID == "Level Bonus Relic")
		{ return "16"; }
		return string.Empty;
	}

	public void doPay(string productID)
	{
		PlatformJSON event_param = new PlatformJSON();
		event_param["productId"] = productID;
		event_param["price"] = getPriceByProductID(productID);
		
		// Each call overwrites the previous record, because the purchase handler reads only this
		// one key.
		PlayerPrefs.SetString("iap_event", MTPlatformEnc.Encrypt(event_param.serialized));

		PlatformJSON extraData = new PlatformJSON ();
		extraData["userId"] = PlatformScript.Instance.UniqueId;
		extraData["serverId"] = CGameWorld.GetApp ().ServerId;
		extraData["roleName"] = CGameWorld.MainRole().GetName ();
		
		// If the product is already owned, its Android SKU is consumed and no purchase is started
		// in that call.
		bool bPurchased = SA_Singleton<UM_InAppPurchaseManager>.Instance.IsProductPurchased(productID);
		if(bPurchased) {
			string _sku = SA_Singleton<UM_InAppPurchaseManager>.Instance.GetProductById(productID).AndroidId;
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(_sku);
		}else{
			Debug.Log("FMZ_SDK: start do pay");
			SA_Singleton<UM_InAppPurchaseManager>.Instance.Purchase(productID, extraData.serialized);
		}
	}

	public void DologinSDK()
	{
		PlatformScript.Instance.showLogin();
	}

	public void DoLogout()
	{
	}

	public void DoSomething(string szInfo)
	{
	}

	public void doExit()
	{
	}

	public void SendTMLoginMsg()
	{
		
	}

	public void SubmitDate(string type)
    {
        
    }

    public void DoLoinTencentType(int type)
    {
		
    }
    
    public void DoFaceBook()
	{
	}

	public string GetAppVersion()
	{
		// The version is a constant and does not come from the build settings.
		return "1";
	}

	public void TalkingDataEvent(string type, string para)
	{
	}

	public void DuanXianReLogin()
    {
		AndroidSDKHandle.PayLostOrder();
    }
}
