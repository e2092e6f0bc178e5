// Stand-in for the Ultimate Mobile billing plug-in: there is no store on this machine, so the
// connection fails, no product is owned and every purchase ends unpaid.
using System;

public class UM_BillingConnectionResult
{
	public bool isSuccess;
	public string message;
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string originalJson;
	public string signature;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public GooglePurchaseTemplate Google_PurchaseInfo = new GooglePurchaseTemplate();
}

public class UM_InAppProduct
{
	public string AndroidId;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
	public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

	/// <summary>
	/// Listeners get the failed result before Init returns, whereas the plug-in answers once the
	/// store replies; a handler added after Init misses it.
	/// </summary>
	public void Init()
	{
		UM_BillingConnectionResult result = new UM_BillingConnectionResult();
		result.message = "no store";
		if (OnBillingConnectFinishedAction != null)
		{
			OnBillingConnectFinishedAction(result);
		}
	}

	public bool IsProductPurchased(string productId)
	{
		return false;
	}

	public UM_InAppProduct GetProductById(string productId)
	{
		UM_InAppProduct product = new UM_InAppProduct();
		product.AndroidId = productId;
		return product;
	}

	public void Purchase(string productId, string developerPayload)
	{
		UM_PurchaseResult result = new UM_PurchaseResult();
		result.Google_PurchaseInfo.SKU = productId;
		if (OnPurchaseFlowFinishedAction != null)
		{
			OnPurchaseFlowFinishedAction(result);
		}
	}
}
