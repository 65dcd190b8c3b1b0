/// <summary>
/// The in-app store bridge behind IABManager: one subclass per store. The store answers a
/// purchase later, through IABManager.onItemPurchaseFinished, which hands the result back here.
/// </summary>
public abstract class cIAPNativeBase
{
	/// <summary>
	/// Connects to the store; the product prices are read once it is started.
	/// </summary>
	public abstract void IABInit();

	/// <summary>
	/// Starts the store: keeps the product details where the cash shop reads its prices.
	/// </summary>
	public abstract void IABStart();

	/// <summary>
	/// Asks the store for purchases paid but not yet credited; each comes back as a purchase result.
	/// </summary>
	public abstract void ItemQueryInventory();

	public abstract void Buy(string productId);

	/// <summary>
	/// The store's purchase result (JSON with resultCode, resultMsg, productId and, when paid,
	/// orderId and purchaseToken).
	/// </summary>
	public abstract void onItemPurchaseFinished(string resultJson);

	public abstract bool GetCheckPermissionsStart();

	public abstract bool GetCheckPermissionsComplete();

	/// <summary>
	/// The store's product details as JSON: {"Product":[{"productId":..,"price":..}, ...]}.
	/// </summary>
	public abstract string GetProductDetail();
}
