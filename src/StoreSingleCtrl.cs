/*
 * Drives one store row. Start scales the free-bonus particle effect to the camera, UpdateWithData
 * fills the labels from a TpStoreItem, and OnOptSelection acts on a tap. An item counts as free
 * when its sku is null or empty or its price is "Free". A free item shows as free chips only while
 * the parent StorePanelCtrl's StartTimer is set; otherwise it shows its chip count and price like
 * a paid pack. OnOptSelection reads the ItemDetail stored by UpdateWithData, so UpdateWithData
 * must run first.
 */
using System;
using UnityEngine;

public class StoreSingleCtrl : MonoBehaviour {

    public TpStoreItem ItemDetail;
    private void Start() {
        // Each particle system's start size is multiplied by the camera's orthographic size, so an
        // ortho size of 2 doubles every size. Start runs once per instance, so the scaling is
        // applied only once. This needs a scene object named "Camera" and all fourteen child
        // paths; a missing one throws.
        float OrthoSize = GameObject.Find("Camera").GetComponent<Camera>().orthographicSize;
        transform.Find("FreeButtoneffect").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 1").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 2").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 3").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 4").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 5").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 6").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 7").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 8").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 9").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 10").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 11").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 12").GetComponent<ParticleSystem>().startSize *= OrthoSize;
        transform.Find("FreeButtoneffect/strip 13").GetComponent<ParticleSystem>().startSize *= OrthoSize;

    }
    public void OnOptSelection() {

        // The sku null and empty checks come first, so a missing sku takes the free branch without
        // reading price.
        if ((ItemDetail.sku == null || ItemDetail.sku.Length < 1) || ItemDetail.price.Equals("Free")) {
            // The bonus is claimed only when the button label text is exactly "FREE". Any other
            // label text makes the tap do nothing.
            if (transform.Find("ChipsBtn/Label").GetComponent<UILabel>().text.Equals("FREE")) {
                // The event text is built from the chip quantity, so qty 500 logs "500 Bonus
                // Collected".
                GameManager.Instance.GoogleAnalytics.LogEvent("StorePanel", "StoreActions", ItemDetail.qty.ToString() + " Bonus Collected", 0);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StorePanel:StoreActions:" + ItemDetail.qty.ToString() + " Bonus Collected");
                GameManager.Instance.ClaimDailyLoginBonus();
            }
        }
        else {
            // A paid item logs its sku to both analytics services and then starts the purchase
            // through GameManager.
            GameManager.Instance.GoogleAnalytics.LogEvent("StorePanel", "StoreActions", ItemDetail.sku + " Selected", 0);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("StorePanel:StoreActions:" + ItemDetail.sku + " Selected");
            GameManager.Instance.BuyIAP(ItemDetail.sku, false);
        }
    }

    /// <summary>
    /// A null item is ignored and the previously stored ItemDetail and labels are kept.
    /// </summary>
    public void UpdateWithData(TpStoreItem data) {
        if (data == null)
            return;

        ItemDetail = data;
        // StartTimer is read from the StorePanelCtrl two levels up, so this row must sit at
        // exactly that depth under the panel.
        if (transform.parent.parent.GetComponent<StorePanelCtrl>().StartTimer
            && ((ItemDetail.sku == null || ItemDetail.sku.Length < 1) || ItemDetail.price.Equals("Free"))) {

            transform.Find("ChipsLbl").GetComponent<UILabel>().text = "FREE CHIPS";
            transform.Find("ChipsBtn/Label").GetComponent<UILabel>().text = ItemDetail.price;
        }
        else {
            // Paid rows, and free rows shown while StartTimer is off, hide the particle effect and
            // show the chip count.
            transform.Find("FreeButtoneffect").gameObject.SetActive(false);
            // The n0 format adds group separators and no decimals, so 1500000 shows as "1,500,000"
            // under a culture that uses commas.
            transform.Find("ChipsLbl").GetComponent<UILabel>().text = String.Format("{0:n0}", ItemDetail.qty);


            if (ItemDetail.sku != null) {
                Debug.Log("Item SKU " + ItemDetail.sku);
                // The item's own price, upper-cased, is the fallback when Unibill has no entry for
                // this sku.
                string localPrice = ItemDetail.price.ToUpper();
                Debug.Log("Local price " + localPrice);

                // When Unibill knows the sku, a non-empty localized price string replaces the
                // fallback. An empty or null one instead gets "$ " put in front of the upper-cased
                // price.
                if (Unibiller.GetPurchasableItemById(ItemDetail.sku) != null) {
                    Debug.Log("Unibill has this SKU");

                    String unibillPrice = Unibiller.GetPurchasableItemById(ItemDetail.sku).localizedPriceString;
                    if (unibillPrice != null && unibillPrice.Length > 0) {
                        localPrice = unibillPrice;
                        Debug.Log("localPrice.IndexOf('₹') > -1 :: " + (localPrice.IndexOf("₹") > -1));
                        // The rupee sign is replaced with "Rs.", so "₹65.00" becomes "Rs.65.00".
                        if (localPrice.IndexOf("₹") > -1) {
                            localPrice = localPrice.Replace("₹", "Rs.");
                            Debug.Log("local price after replacing:: " + localPrice);
                        }
                    }
                    else
                        localPrice = "$ " + localPrice;
                    Debug.Log("Unibill returned " + localPrice);
                }

                Debug.Log(ItemDetail.sku + ", " + localPrice);

                transform.Find("ChipsBtn/Label").GetComponent<UILabel>().text = localPrice;
            }
            else {
                // An empty but non-null sku does not reach this branch; only a null sku shows the
                // plain upper-cased price.
                Debug.Log("NO SKU");
                transform.Find("ChipsBtn/Label").GetComponent<UILabel>().text = ItemDetail.price.ToUpper();
            }
        }
        // An offer hides the plain chip count and shows the normal quantity next to offer.chips,
        // with offer.tag as the caption.
        if (ItemDetail.anyOffer) {
            transform.Find("ChipsLbl").gameObject.SetActive(false);
            transform.Find("OfferPriceLabel").gameObject.SetActive(true);
            transform.Find("OfferPriceLabel/OldPrice").GetComponent<UILabel>().text = String.Format("{0:n0}", ItemDetail.qty);
            transform.Find("OfferPriceLabel/NewPrice").GetComponent<UILabel>().text = String.Format("{0:n0}", ItemDetail.offer.chips);
            transform.Find("OfferPriceLabel/OfferLabel").GetComponent<UILabel>().text = ItemDetail.offer.tag;

            // The Texture's x scale grows with the character count of the old-price text, at 14
            // units per character, so "10,000" (6 characters) gives a width of 84. Its y and z
            // scale are left unchanged.
            int scaleFactor = 14;
            int length = transform.Find("OfferPriceLabel/OldPrice").GetComponent<UILabel>().text.Length;

            transform.Find("OfferPriceLabel/Texture").transform.localScale = new Vector3((scaleFactor) * length, transform.Find("OfferPriceLabel/Texture").transform.localScale.y, transform.Find("OfferPriceLabel/Texture").transform.localScale.z);
        }
        else {
            // Both labels are reset here because a reused row may still show an earlier offer
            // layout.
            transform.Find("OfferPriceLabel").gameObject.SetActive(false);
            transform.Find("ChipsLbl").gameObject.SetActive(true);
        }
    }

}
