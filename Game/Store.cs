/*
 * Runs the in-app store screen. A slider selects a product by index 0 to 11, and ProductSlider
 * labels the purchase button from the stored credit balance and the product's ownership key.
 * PurchaseItem then acts on that label: it spends credits, reloads content, or passes a product ID
 * to iap.BuyProductID. Credits are a PlayerPrefs integer earned by sending a share message or by
 * entering a share code, both limited by the "unlockNum" counter. Ownership is just the presence
 * of a PlayerPrefs key named by an iap product field, so every path reads and writes the same
 * keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
    /// <summary>
    /// Codes that EnterShareCode accepts for credits; SendSMS puts one of them, picked at random,
    /// into each message.
    /// </summary>
    public string[] share = new string[30]; //export these....

    public Slider productSli; //slider named 'productSli'
    /// <summary>
    /// Indexed by the truncated slider value in ProductSlider and HearExample, so the slider's
    /// range must stay within this array's bounds.
    /// </summary>
    public GameObject[] product; //slider range = size of GO array

    public Text shareButtonText;
    public Text credit;      //text components
    public GameObject unlockWindow;
    public GameObject errorWindow;
    public GameObject thankYouWindow;
    public InputField unlockField;
    public InputField shareCodeField;
    public Text errorText;

    public Files f;

    //purchase specific
    public Text purchaseButtonText;
    /// <summary>
    /// Its product ID strings serve both as purchase IDs for BuyProductID and as the PlayerPrefs
    /// keys that mark ownership.
    /// </summary>
    public IAPManager iap; 

    /// <summary>
    /// Hidden once any code has been accepted; the "redeemCode" key keeps it hidden on later
    /// starts.
    /// </summary>
    public GameObject redeemCodeButton;

    string shareCode;

    /// <summary>
    /// Panels brought to the front by SwitchPanel; index 0 is the one used to close the menu.
    /// </summary>
    public Transform[] optionPanels;
    public Text buyAllButtonText;
    public GameObject restoreButton;

    public Text thankYou;

    public GameObject trainButton;

    void Start()
    {
        // Only one of the fixed codes in EnterShareCode sets "train"; after that, the Train button
        // shows on every start.
        if(PlayerPrefs.HasKey("train"))
        {
            trainButton.SetActive(true);
        }

        // First run: creates both counters at 0, so the balance text and the unlockNum cap start
        // from known values.
        if (!PlayerPrefs.HasKey("credit"))
        {
            PlayerPrefs.SetInt("credit", 0);
            PlayerPrefs.SetInt("unlockNum",0);
        }
        //update text
        credit.text = "credits: " + PlayerPrefs.GetInt("credit");
        
        // Labels the button for product 0 from the stored balance and ownership.
        ProductSlider(0);
        
        //redeem code
        if(PlayerPrefs.HasKey("redeemCode"))
        {
            redeemCodeButton.SetActive(false);
        }

        //everything
        if(PlayerPrefs.HasKey(iap.product_buy_all_packs_01))
        {
            buyAllButtonText.text = "Reload All Packs";
            PlayerPrefs.SetInt(iap.product_synths_and_tones_02, 1);
            PlayerPrefs.SetInt(iap.product_synths_and_tones_03, 1);
            PlayerPrefs.SetInt(iap.product_big_drum_pack_01, 1);
            PlayerPrefs.SetInt(iap.product_generation_upgrade_01, 1);
            PlayerPrefs.SetInt(iap.product_buy_everything, 1);
        }
        



    }

    /// <summary>
    /// Sends the combined product to iap while its key is absent; once it is owned, the same button
    /// only reloads content via LoadPurchase.
    /// </summary>
    public void BuyEverything()
    {
        if(!PlayerPrefs.HasKey(iap.product_buy_everything)) //buy
        {
            iap.BuyProductID(iap.product_buy_everything);
        } else
        {
            LoadPurchase();
        }
    }

    public void SwitchReloadText()
    {
        buyAllButtonText.text = "Reload All Packs";
    }

    //*************menu items
    public void SwitchPanel(int x)
    {
        // SetSiblingIndex with a large index places the panel last among its siblings, so it draws
        // over the others.
        optionPanels[x].SetSiblingIndex(99);
    }

    /// <summary>
    /// Opens the device's SMS composer with a prefilled message, then grants the reward two seconds
    /// later through DelayedReward. The &lt;= 3 check allows awards at counts 0, 1, 2 and 3, which
    /// is four awards of 100 credits; at 4 the error window shows instead. Share-code redemption
    /// uses the same counter.
    /// </summary>
    public void SendSMS()
    {
        if(PlayerPrefs.GetInt("unlockNum") <= 3)
        {
            string recipient = string.Empty;
            string body = "Hey check out this beat machine app: https://www.velviren.example/beat-machine When you install the app enter this share code to get a free sample pack: " + share[Random.Range(0, share.Length)];


            string uri = "https://www.velviren.example/beat-machine";
            // The recipient is empty, so the user picks the number, and the body is
            // percent-escaped so it survives as a URI query value.
            uri = string.Format("sms:{0}?body={1}", recipient, System.Uri.EscapeDataString(body));
            Application.OpenURL(uri);

            StartCoroutine(DelayedReward());
        }
        else
        {
            errorText.text = "You have already earned the maximum number of credits! Sorry about that. There might be more opportunities in the future to earn credits again. Thanks.";
            errorWindow.SetActive(true);
        }
        //close menu
        SwitchPanel(0);

    }

    /// <summary>
    /// After a 2-second wait, adds 100 credits, increments unlockNum, then re-labels the current
    /// product. For example, a balance going from 0 to 100 turns "Purchase Item" into "Get With 100
    /// Credits" for products 0 to 9.
    /// </summary>
    IEnumerator DelayedReward()
    {
        yield return new WaitForSeconds(2);
            
        PlayerPrefs.SetInt("credit", PlayerPrefs.GetInt("credit") + 100);
        PlayerPrefs.SetInt("unlockNum",PlayerPrefs.GetInt("unlockNum") + 1);
        credit.text = "credits: " + PlayerPrefs.GetInt("credit");
        unlockWindow.SetActive(true);
        ProductSlider(productSli.value);
    }

    IEnumerator ResetText(string txt)
    {
        yield return new WaitForSeconds(1);
        shareButtonText.text = txt;
    }

    /// <summary>
    /// Dispatches on the exact label text that ProductSlider wrote, so any change to those strings
    /// must be made in both methods. Credit branches write the product's key and subtract its
    /// price, and "Purchase Item" forwards the product ID to iap. A label such as "You Own This"
    /// matches no branch, so pressing the button does nothing.
    /// </summary>
    public void PurchaseItem()
    {
        if (purchaseButtonText.text.Equals("Reload"))
        {
            LoadPurchase();
        }
        else if (purchaseButtonText.text.Equals("Get With 300 Credits"))
        {
            // LoadGenThankYou re-labels the button before the 300 is deducted, but the new key
            // already forces "You Own This", so the old balance never shows.
            PlayerPrefs.SetInt(iap.product_generation_upgrade_01, 1);
            LoadGenThankYou();

            //decriment credit
            PlayerPrefs.SetInt("credit", PlayerPrefs.GetInt("credit") - 300);
            credit.text = "credits: " + PlayerPrefs.GetInt("credit");
        }
        else if (purchaseButtonText.text.Equals("Get With 200 Credits"))
        {
            PlayerPrefs.SetInt(iap.product_big_drum_pack_01, 1);
            LoadPurchase();
            //decriment credit
            PlayerPrefs.SetInt("credit", PlayerPrefs.GetInt("credit") - 200);
            credit.text = "credits: " + PlayerPrefs.GetInt("credit");
        }    
        else if (purchaseButtonText.text.Equals("Get With 100 Credits"))
        {
            // The truncated slider value picks which of products 0 to 9 to mark owned. Products 10
            // and 11 carry 200 and 300 labels and never reach this branch.
            if ((int)productSli.value == 0)
            {
                PlayerPrefs.SetInt(iap.product_spatial_layered_01, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 1)
            {
                PlayerPrefs.SetInt(iap.product_synths_and_tones_01, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 2)
            {
                PlayerPrefs.SetInt(iap.product_heavy_kicks_01, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 3)
            {
                PlayerPrefs.SetInt(iap.product_spatial_layered_02, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 4)
            {
                PlayerPrefs.SetInt(iap.product_vocals_01, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 5)
            {
                PlayerPrefs.SetInt(iap.product_sound_fx_01, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 6)
            {
                PlayerPrefs.SetInt(iap.product_found_sounds_01, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 7)
            {
                PlayerPrefs.SetInt(iap.product_glitch_01, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 8)
            {
                PlayerPrefs.SetInt(iap.product_synths_and_tones_02, 1);
                LoadPurchase();
            }
            else if ((int)productSli.value == 9)
            {
                PlayerPrefs.SetInt(iap.product_synths_and_tones_03, 1);
                LoadPurchase();
            }
            //decriment credit
            PlayerPrefs.SetInt("credit", PlayerPrefs.GetInt("credit") - 100);
            credit.text = "credits: " + PlayerPrefs.GetInt("credit");
            
        }
        else if (purchaseButtonText.text.Equals("Purchase Item")) //buy
        {
            // Uses the same index-to-product mapping as ProductSlider, with indices 10 and 11
            // added because they can also be bought here.
            if ((int)productSli.value == 0)
            {
                iap.BuyProductID(iap.product_spatial_layered_01);
            }
            else if ((int)productSli.value == 1)
            {
                iap.BuyProductID(iap.product_synths_and_tones_01);
            }
            else if ((int)productSli.value == 2)
            {
                iap.BuyProductID(iap.product_heavy_kicks_01);
            }
            else if ((int)productSli.value == 3)
            {
                iap.BuyProductID(iap.product_spatial_layered_02);
            }
            else if ((int)productSli.value == 4)
            {
                iap.BuyProductID(iap.product_vocals_01);
            }
            else if ((int)productSli.value == 5)
            {
                iap.BuyProductID(iap.product_sound_fx_01);
            }
            else if ((int)productSli.value == 6)
            {
                iap.BuyProductID(iap.product_found_sounds_01);
            }
            else if ((int)productSli.value == 7)
            {
                iap.BuyProductID(iap.product_glitch_01);
            }
            else if ((int)productSli.value == 8)
            {
                iap.BuyProductID(iap.product_synths_and_tones_02);
            }
            else if ((int)productSli.value == 9)
            {
                iap.BuyProductID(iap.product_synths_and_tones_03);
            }
            else if ((int)productSli.value == 10)
            {
                iap.BuyProductID(iap.product_big_drum_pack_01);
            }
            else if ((int)productSli.value == 11)
            {
                iap.BuyProductID(iap.product_generation_upgrade_01);
            }



        }

        
    }

    /// <summary>
    /// Calls f.LoadNewPurchase, re-labels the current product (now "Reload" if its key exists), and
    /// opens the thank-you window. The Reload label also leads here.
    /// </summary>
    public void LoadPurchase()
    {
        f.LoadNewPurchase();
        ProductSlider(productSli.value);
        thankYou.text = "Your purchase is complete. " +
            "The new sample pack has been added to the BeatMachine pack dropdown. " +
            "In the event that you have problems with the samples getting lost or removed from your device click reload to get them back. Thank You.\n";
        thankYouWindow.SetActive(true);
    }

    /// <summary>
    /// Follows the same pattern as LoadPurchase for the generation upgrade, calling
    /// f.UpdateGenerationFiles(true) and showing the upgrade message.
    /// </summary>
    public void LoadGenThankYou()
    {
        f.UpdateGenerationFiles(true);
        ProductSlider(productSli.value);
        thankYou.text = "Congrats! You will now be synced up with the Velviren database for pattern generation. " +
            "To get even more variety try out the augmentation feature. " +
            "To contribute to our database use the Train button to \"teach genres\" which patterns you like. " +
            "Make a beat, select a genre that it is closest to and click train. Thanks.\n";
        thankYouWindow.SetActive(true);
    }

    /// <summary>
    /// Calls both f.LoadNewPurchase and f.UpdateGenerationFiles(true) before a single re-label and
    /// message.
    /// </summary>
    public void EverythingThankYou()
    {
        f.LoadNewPurchase();
        f.UpdateGenerationFiles(true);
        ProductSlider(productSli.value);
        thankYou.text = "Congrats! You now have everything in the store! " +
            "The sample packs are loaded, and the generation data will be synced up from now on. Thank you ;D\n";
        thankYouWindow.SetActive(true);
    }

    //****------------- product slider positions
    public void Next()
    {
        // The Slider clamps its value to its min and max, so stepping past either end has no
        // effect.
        productSli.value++;
    }

    public void Prev()
    {
        productSli.value--;
    }

    /// <summary>
    /// Brings product x to the front, then sets the label in two passes. The first pass picks by
    /// price and balance: index 11 needs 300 credits, 10 needs 200, the rest 100, otherwise
    /// "Purchase Item". The second pass overrides when the product's key exists, giving "Reload",
    /// or "You Own This" for 11. For example, x = 10 with 150 credits gives "Purchase Item", which
    /// becomes "Reload" if the drum pack key exists.
    /// </summary>
    public void ProductSlider(float x)
    {
        product[(int)x].transform.SetSiblingIndex(99);

        if(x == 11) //generation
        {
            if (PlayerPrefs.GetInt("credit") >= 300)
            {
                purchaseButtonText.text = "Get With 300 Credits";
            }
            else
            {
                purchaseButtonText.text = "Purchase Item";
            }

        }
        else if( x == 10)
        {
            if (PlayerPrefs.GetInt("credit") >= 200)
            {
                purchaseButtonText.text = "Get With 200 Credits";
            }
            else
            {
                purchaseButtonText.text = "Purchase Item";
            }
        }
        else if (PlayerPrefs.GetInt("credit") >= 100)
        {
            purchaseButtonText.text = "Get With 100 Credits";
        }
        else
        {
            purchaseButtonText.text = "Purchase Item";
        }

        if ((int)x == 0)
        {
            if (PlayerPrefs.HasKey(iap.product_spatial_layered_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 1)
        {
            if (PlayerPrefs.HasKey(iap.product_synths_and_tones_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 2)
        {
            if (PlayerPrefs.HasKey(iap.product_heavy_kicks_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 3)
        {
            if (PlayerPrefs.HasKey(iap.product_spatial_layered_02))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 4)
        {
            if (PlayerPrefs.HasKey(iap.product_vocals_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 5)
        {
            if (PlayerPrefs.HasKey(iap.product_sound_fx_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 6)
        {
            if (PlayerPrefs.HasKey(iap.product_found_sounds_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 7)
        {
            if (PlayerPrefs.HasKey(iap.product_glitch_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 8)
        {
            if (PlayerPrefs.HasKey(iap.product_synths_and_tones_02))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 9)
        {
            if (PlayerPrefs.HasKey(iap.product_synths_and_tones_03))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if((int)x == 10)
        {
            if (PlayerPrefs.HasKey(iap.product_big_drum_pack_01))
            {
                purchaseButtonText.text = "Reload";
            }
        }
        else if ((int)x == 11)
        {
            if (PlayerPrefs.HasKey(iap.product_generation_upgrade_01))
            {
                purchaseButtonText.text = "You Own This";
            }          
        }



    }

    public void HearExample()
    {
        // Plays the AudioSource on the selected product's object, which must carry one.
        product[(int)productSli.value].GetComponent<AudioSource>().Play();
    }

    //share
    public int GetIndex(string[] arr, string val)
    {
        for(int i = 0; i < arr.Length; i++)
        {
            if (arr[i].Equals(val))
            {
                return i;
            }
        }
        return -1;
    }

    public void CloseErrorWindow()
    {
        errorWindow.SetActive(false);
    }
    public void CloseUnlockWindow()
    {
        unlockWindow.SetActive(false);
    }

    public void CloseThankYouWindow()
    {
        thankYouWindow.SetActive(false);
    }

    /// <summary>
    /// Two fixed codes write every product key plus "redeemCode", reload content and close the
    /// menu; the second code also sets "train". Any other text is matched against share. A match
    /// grants 100 credits under the same unlockNum cap as SendSMS, written here as &gt; 3, and a
    /// miss flashes the field red.
    /// </summary>
    public void EnterShareCode()
    {
        if (shareCodeField.text.Equals("?09null!09!null09?"))
        {
            PlayerPrefs.SetInt(iap.product_spatial_layered_01,1);
            PlayerPrefs.SetInt(iap.product_synths_and_tones_01,1);
            PlayerPrefs.SetInt(iap.product_heavy_kicks_01,1);
            PlayerPrefs.SetInt(iap.product_spatial_layered_02,1);
            PlayerPrefs.SetInt(iap.product_vocals_01,1);
            PlayerPrefs.SetInt(iap.product_sound_fx_01,1);
            PlayerPrefs.SetInt(iap.product_found_sounds_01,1);
            PlayerPrefs.SetInt(iap.product_glitch_01,1);
            PlayerPrefs.SetInt(iap.product_synths_and_tones_02,1);
            PlayerPrefs.SetInt(iap.product_synths_and_tones_03,1);
            PlayerPrefs.SetInt(iap.product_big_drum_pack_01,1);
            PlayerPrefs.SetInt(iap.product_buy_all_packs_01,1);
            PlayerPrefs.SetInt(iap.product_generation_upgrade_01,1);
            PlayerPrefs.SetInt(iap.product_buy_everything, 1);

            // Changes the label now, matching what Start would set on the next launch once the
            // all-packs key exists.
            buyAllButtonText.text = "Reload All Packs";

            thankYou.text = "You got everything for free!!";
            thankYouWindow.SetActive(true);
            
            f.LoadNewPurchase();
            // Start checks this key, so the redeem button stays hidden on later launches.
            PlayerPrefs.SetInt("redeemCode",1);
            redeemCodeButton.SetActive(false);
            //close menu
            SwitchPanel(0);

        }

        else if (shareCodeField.text.Equals("?09null!09!null09?t"))
        {
            PlayerPrefs.SetInt("train", 1);

            PlayerPrefs.SetInt(iap.product_spatial_layered_01, 1);
            PlayerPrefs.SetInt(iap.product_synths_and_tones_01, 1);
            PlayerPrefs.SetInt(iap.product_heavy_kicks_01, 1);
            PlayerPrefs.SetInt(iap.product_spatial_layered_02, 1);
            PlayerPrefs.SetInt(iap.product_vocals_01, 1);
            PlayerPrefs.SetInt(iap.product_sound_fx_01, 1);
            PlayerPrefs.SetInt(iap.product_found_sounds_01, 1);
            PlayerPrefs.SetInt(iap.product_glitch_01, 1);
            PlayerPrefs.SetInt(iap.product_synths_and_tones_02, 1);
            PlayerPrefs.SetInt(iap.product_synths_and_tones_03, 1);
            PlayerPrefs.SetInt(iap.product_big_drum_pack_01, 1);
            PlayerPrefs.SetInt(iap.product_buy_all_packs_01, 1);
            PlayerPrefs.SetInt(iap.product_generation_upgrade_01, 1);
            PlayerPrefs.SetInt(iap.product_buy_everything, 1);

            buyAllButtonText.text = "Reload All Packs";

            thankYou.text = "You got everything for free!!";
            thankYouWindow.SetActive(true);

            f.LoadNewPurchase();
            PlayerPrefs.SetInt("redeemCode", 1);
            redeemCodeButton.SetActive(false);
            //close menu
            SwitchPanel(0);
        }

        else
        {

            bool valid = false;
            for(int i = 0; i < share.Length; i++ )
            {
                if(shareCodeField.text.Equals(share[i]))
                {
                    valid = true;
                    // Setting i to share.Length ends the loop at the first match.
                    i = share.Length;
                }
            }

            if (valid)
            {
                // Same cap as SendSMS: once unlockNum reaches 4, no credit is given.
                if (PlayerPrefs.GetInt("unlockNum") > 3)
                {
                    errorText.text = "You have already earned the maximum number of credits! Sorry about that. There might be more opportunities in the future to earn credits again. Thanks.";
                    errorWindow.SetActive(true);
                }
                else
                {
                    PlayerPrefs.SetInt("credit", PlayerPrefs.GetInt("credit") + 100);
                    PlayerPrefs.SetInt("unlockNum", PlayerPrefs.GetInt("unlockNum") + 1);
                    credit.text = "credits: " + PlayerPrefs.GetInt("credit");
                    // Re-labels the button for the new balance, for example a balance of 100 now
                    // offers "Get With 100 Credits".
                    ProductSlider(productSli.value);
                    // A successful share code also hides the redeem button on this and later
                    // starts.
                    PlayerPrefs.SetInt("redeemCode",1);
                    redeemCodeButton.SetActive(false);
                    unlockWindow.SetActive(true);
                    //close menu
                    SwitchPanel(0);
                }
            }
            else
            {
                // An unmatched code flashes the input field's Image red.
                StartCoroutine(ColorSignal(shareCodeField.gameObject, Color.red));
            }
        }
    }

    /// <summary>
    /// Alternates g's Image color between c and its original in 0.2 s steps, showing c twice over
    /// about 0.6 s and ending on the original color.
    /// </summary>
    IEnumerator ColorSignal(GameObject g, Color c)
    {
        Color original = g.GetComponent<Image>().color;
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f); //x2

        g.GetComponent<Image>().color = original;
        yield return new WaitForSeconds(0.2f);

        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);

        g.GetComponent<Image>().color = original;
    }

}
