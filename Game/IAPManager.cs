using UnityEngine;

/// <summary>
/// The store's product ids, which are also the PlayerPrefs keys that mark a product as owned, and
/// the purchase request. The payment is the billing service's; a paid product is marked as owned
/// and then completed through the Store's own methods.
/// </summary>
public class IAPManager : MonoBehaviour
{
    public Store store;

    public string product_spatial_layered_01 = "spatial_layered_01";
    public string product_spatial_layered_02 = "spatial_layered_02";
    public string product_synths_and_tones_01 = "synths_and_tones_01";
    public string product_synths_and_tones_02 = "synths_and_tones_02";
    public string product_synths_and_tones_03 = "synths_and_tones_03";
    public string product_heavy_kicks_01 = "heavy_kicks_01";
    public string product_vocals_01 = "vocals_01";
    public string product_sound_fx_01 = "sound_fx_01";
    public string product_found_sounds_01 = "found_sounds_01";
    public string product_glitch_01 = "glitch_01";
    public string product_big_drum_pack_01 = "big_drum_pack_01";
    public string product_buy_all_packs_01 = "buy_all_packs_01";
    public string product_buy_everything = "buy_everything";
    public string product_generation_upgrade_01 = "generation_upgrade_01";

    /// <summary>
    /// Set by Files once the start-up loading is done.
    /// </summary>
    public bool startUpIsOver;

    /// <summary>
    /// Asks the billing service to pay for the product. Unpaid, nothing is unlocked and the reason
    /// is logged. Paid, a pack is loaded, the generation upgrade starts its sync, all packs are the
    /// eight packs that Store.Start doesn't add for their owners, and everything is every product.
    /// </summary>
    public void BuyProductID(string productId)
    {
        string reason;
        if (!BillingService.Purchase(productId, out reason))
        {
            Debug.Log("Purchase of " + productId + " not made: " + reason);
            return;
        }

        if (productId.Equals(product_buy_everything) || productId.Equals(product_buy_all_packs_01))
        {
            PlayerPrefs.SetInt(product_spatial_layered_01, 1);
            PlayerPrefs.SetInt(product_synths_and_tones_01, 1);
            PlayerPrefs.SetInt(product_heavy_kicks_01, 1);
            PlayerPrefs.SetInt(product_spatial_layered_02, 1);
            PlayerPrefs.SetInt(product_vocals_01, 1);
            PlayerPrefs.SetInt(product_sound_fx_01, 1);
            PlayerPrefs.SetInt(product_found_sounds_01, 1);
            PlayerPrefs.SetInt(product_glitch_01, 1);
            PlayerPrefs.SetInt(product_buy_all_packs_01, 1);
            store.SwitchReloadText();
            if (productId.Equals(product_buy_all_packs_01))
            {
                store.LoadPurchase();
                return;
            }
            PlayerPrefs.SetInt(product_synths_and_tones_02, 1);
            PlayerPrefs.SetInt(product_synths_and_tones_03, 1);
            PlayerPrefs.SetInt(product_big_drum_pack_01, 1);
            PlayerPrefs.SetInt(product_generation_upgrade_01, 1);
            PlayerPrefs.SetInt(product_buy_everything, 1);
            store.EverythingThankYou();
        }
        else if (productId.Equals(product_generation_upgrade_01))
        {
            PlayerPrefs.SetInt(productId, 1);
            store.LoadGenThankYou();
        }
        else
        {
            PlayerPrefs.SetInt(productId, 1);
            store.LoadPurchase();
        }
    }
}
