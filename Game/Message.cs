/*
 * Opens and closes three modal panels: a generation upgrade offer, a training question and a
 * buy-everything prompt. Each open enables the shared background image and each close disables it.
 * Awake shows the buy-everything prompt only when PlayerPrefs holds the all-packs purchase key but
 * not the everything key.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    public GameObject genUpgrade;
    public GameObject trainingBarrier;
    public Text trainText;
    public Image background;
    public IAPManager iap;
    public BeatMachine bm;
    public GameObject getEverything;

    public void Awake()
    {
        if(PlayerPrefs.HasKey(iap.product_buy_all_packs_01) && !PlayerPrefs.HasKey(iap.product_buy_everything))
        {
            //show message to buy everything
            getEverything.SetActive(true);
            background.enabled = true;
        }
    }

    public void GenUpgradeOpen()
    {
        genUpgrade.SetActive(true);
        background.enabled = true;
    }

    public void GenUpgradeClose()
    {
        genUpgrade.SetActive(false);
        background.enabled = false;
    }

    public void GenUpgradeGetUpgrade()
    {
        iap.BuyProductID(iap.product_generation_upgrade_01);
        // The panel closes as soon as the purchase is requested, without waiting for its outcome.
        GenUpgradeClose();
    }

    public void TrainBarrierOpen()
    {
        // Takes the first Text found under the genre dropdown, so the question names the genre
        // currently shown.
        trainText.text = "Does the beat you just made sound like " + bm.genreDrop.gameObject.GetComponentInChildren<Text>().text + "?";
        trainingBarrier.SetActive(true);
        background.enabled = true;
    }

    public void TrainBarrierClose()
    {
        trainingBarrier.SetActive(false);
        background.enabled = false;
    }

    public void TrainBarrierAction()
    {
        // Training runs before the panel closes.
        bm.Train();
        TrainBarrierClose();
    }

    public void GetEverythingClose()
    {
        getEverything.SetActive(false);
        background.enabled = false;
    }
}
