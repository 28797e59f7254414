/*
 * Builds the store from twelve product nodes, each with its own example AudioSource, a slider to
 * pick among them, three option panels and the purchase, navigation, share and code controls. It
 * also builds hidden unlock, error and thank-you windows, plus the message component's offer
 * window. StoreButton wires a button and hands back its label, and StoreWindow uses it for a close
 * button before hiding the finished window. The train button is borrowed from the beat machine, so
 * the generation build must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The store: twelve products (each with its example sound) on the product slider, its buttons and windows, and the offer messages.</summary>
        static partial void BuildStore()
        {
            var store = Single<Store>();
            var bm = Single<BeatMachine>();
            var msg = Single<Message>();
            Transform t = store.transform;
            Transform shelf = Node("Products", t).transform;
            store.product = new GameObject[12];
            for (int i = 0; i < store.product.Length; i++)
            {
                store.product[i] = Node("Product " + i, shelf);
                var example = store.product[i].AddComponent<AudioSource>();
                example.playOnAwake = false;
                // 4410 samples at 44100 Hz on one channel make a clip a tenth of a second long.
                example.clip = AudioClip.Create("Example " + i, 4410, 1, 44100, false);
            }
            // The range follows the array, so twelve products give indices 0 to 11.
            store.productSli = Slider("Product Slider", t, 0, store.product.Length - 1, 0, true);
            Wire(store.productSli, store, "ProductSlider");
            Transform panels = Node("Option Panels", t).transform;
            // Earn Credits opens panel 1, which holds Share, and Redeem Code opens panel 2, which
            // holds the code field and Enter; panel 0 gets no controls here.
            store.optionPanels = new Transform[3];
            for (int i = 0; i < store.optionPanels.Length; i++) store.optionPanels[i] = Node("Option Panel " + i, panels).transform;

            store.credit = Control<Text>("Credits", t);
            store.purchaseButtonText = StoreButton("Purchase", t, store, "PurchaseItem");
            store.buyAllButtonText = StoreButton("Buy Everything", t, store, "BuyEverything");
            StoreButton("Next", t, store, "Next");
            StoreButton("Prev", t, store, "Prev");
            StoreButton("Hear Example", t, store, "HearExample");
            var earn = Control<Button>("Earn Credits", t);
            earn.onClick.AddListener(() => store.SwitchPanel(1));
            var redeem = Control<Button>("Redeem Code", t);
            redeem.onClick.AddListener(() => store.SwitchPanel(2));
            store.redeemCodeButton = redeem.gameObject;
            store.shareButtonText = StoreButton("Share", store.optionPanels[1], store, "SendSMS");
            store.shareCodeField = Control<InputField>("Share Code", store.optionPanels[2]);
            StoreButton("Enter", store.optionPanels[2], store, "EnterShareCode");
            store.unlockWindow = StoreWindow("Unlock Window", t, store, "CloseUnlockWindow");
            store.errorWindow = StoreWindow("Error Window", t, store, "CloseErrorWindow");
            store.errorText = Control<Text>("Error Text", store.errorWindow.transform);
            store.thankYouWindow = StoreWindow("Thank You Window", t, store, "CloseThankYouWindow");
            store.thankYou = Control<Text>("Thank You Text", store.thankYouWindow.transform);

            // The train button is the beat machine's; the store shows it to trainers.
            store.trainButton = bm.trainButton;
            store.trainButton.SetActive(false);

            msg.getEverything = StoreWindow("Get Everything", msg.transform, msg, "GetEverythingClose");
            // This second Buy Everything button sits in the message window but calls the store's
            // handler, like the one above.
            StoreButton("Buy Everything", msg.getEverything.transform, store, "BuyEverything");
        }

        /// <summary>A button wired to its handler; returns its label.</summary>
        static Text StoreButton(string name, Transform parent, object target, string method)
        {
            var b = Control<Button>(name, parent);
            Wire(b, target, method);
            // This relies on the button's first child carrying a Text; without one, label is null
            // and setting its text fails.
            Text label = b.transform.GetChild(0).GetComponent<Text>();
            // Each label reads its node name, so every close button says "Close".
            label.text = name;
            return label;
        }

        /// <summary>A closed window with its close button.</summary>
        static GameObject StoreWindow(string name, Transform parent, object target, string close)
        {
            GameObject w = Node(name, parent);
            StoreButton("Close", w.transform, target, close);
            // The window is hidden only after its close button is built under it.
            w.SetActive(false);
            return w;
        }
    }
}
