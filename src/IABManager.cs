using UnityEngine;

/// <summary>
/// 인앱. 구글 플레이 스토어 결제.
/// </summary>
public class IABManager : MonoBehaviour
{
	/// <summary>
	/// 해당 인앱 패키지 인스턴스 생성.
	/// </summary>
	private cIAPNativeBase IAPNative;

	/// <summary>
	/// 인앱 초기화 함수.
	/// </summary>
	void Start ()
	{
		InitNative ();
	}

	/// <summary>
	/// Iap native.
	/// </summary>
	void InitNative ()
	{
		// Created in Start, so calling the public methods before Start runs hits a null IAPNative.
		IAPNative = new cIAPNativeAndroid ();
	}

	/// <summary>
	/// 결제 패키지를 활성화.
	/// </summary>
	public void IABInit ()
	{
		IAPNative.IABInit ();
	}

	/// <summary>
	/// 결제 패키지 시작.
	/// </summary>
	public void IABStart ()
	{
		IAPNative.IABStart ();
	}

	/// <summary>
	/// 결제가 완료된 아이템이 있는지 가져옴.
	/// </summary>
	public void ItemQueryInventory ()
	{
		IAPNative.ItemQueryInventory ();
	}

	/// <summary>
	/// 인앱 아이템 결제.
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	public void Buy (string productId)
	{
		IAPNative.Buy (productId);
	}

	#region Object callback
	/// <summary>
	/// Fields are read but nothing is kept or returned; int.Parse throws if resultCode is not a
	/// plain integer string.
	/// </summary>
	private void onInitResult (string resultJson)
	{
		// The parser may keep string quotes, so ToString on a string field can include them.
		JSONObject resultObject = new JSONObject (resultJson, -2, false, false);

		string store = resultObject.GetField ("store").ToString ();
		var resultCode = resultObject.GetField ("resultCode").ToString ();
		int resultValue = int.Parse (resultCode);
		var resultMsg = resultObject.GetField ("resultMsg").ToString ();
	}

	public void onItemPurchaseFinished (string resultJson)
	{
		IAPNative.onItemPurchaseFinished (resultJson);
	}
	#endregion

	/// <summary>
	/// Gets the check permissions start.
	/// </summary>
	/// <returns><c>true</c>, if check permissions start was gotten, <c>false</c> otherwise.</returns>
	public bool GetCheckPermissionsStart ()
	{
		return IAPNative.GetCheckPermissionsStart ();
	}

	/// <summary>
	/// Gets the check permissions complete.
	/// </summary>
	/// <returns><c>true</c>, if check permissions complete was gotten, <c>false</c> otherwise.</returns>
	public bool GetCheckPermissionsComplete ()
	{
		return IAPNative.GetCheckPermissionsComplete ();
	}

	/// <summary>
	/// Gets the product detail.
	/// </summary>
	/// <returns>The product detail.</returns>
	public string GetProductDetail ()
	{
		return IAPNative.GetProductDetail ();
	}

	public bool isOnline ()
	{
		// Always returns true; no connectivity is checked.
		return true;
	}
}
