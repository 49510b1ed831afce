/*
 * Screen that offers a purchase or continuing with ads. Start hides ads and takes the StoreHandler
 * on the same GameObject. Both choices store paymentMethodSelected and load the next level.
 */
using UnityEngine;

public class AdsOrBuyGuiHandler : MonoBehaviour
{
	StoreHandler storeHandler;
	public UIPanel panelQuestion;
	public UIPanel panelPurchaseDone;

	// Use this for initialization
	void Start ()
	{
		GoogleAdsHandler.HideAds();
		storeHandler = GetComponent<StoreHandler>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Checks every frame and swaps to the purchase-done panel once, when the store reports
		// completion.
		if (storeHandler.isPurchaseCompleted && !panelPurchaseDone.gameObject.activeInHierarchy)
		{
			panelQuestion.gameObject.SetActive(false);
			panelPurchaseDone.gameObject.SetActive(true);
		}	
	}

	public void OnBuy()
	{
		storeHandler.OnBuy();
	}

	public void OnPurchaseSuccessful()
	{
		PlayerPrefs.SetInt("paymentMethodSelected", 1);
		PlayerPrefs.Save();
		Levels.LoadNextLevel();
	}

	public void OnContiuneWithAds()
	{
		PlayerPrefs.SetInt("paymentMethodSelected", 1);
		PlayerPrefs.Save();
		Levels.LoadNextLevel();
	}

}
