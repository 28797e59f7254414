/*
 * Drives the store through its scripted controls. It covers credits earned by sharing, items
 * bought with credits or through the billing service, the purchase button's text for each product
 * slot, and the start-up state after the all-packs product is bought. It also covers the message
 * windows with their shared background and the share code field. Store state is read back as
 * printed strings, and through the scene's Store component and PlayerPrefs keys where a printed
 * string isn't enough.
 */
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        [Fact]
        public void EarnedCreditsBuyAPackThatLoads()
        {
            App.Start();
            Assert.Equal("credits: 0", App.Print("Store.credit"));
            // One SMS share opens the unlock window and, after the 2.1 s wait, brings 100 credits;
            // slot 6 then offers itself for exactly that amount.
            App.Run("call Store.SendSMS\nwait 2.1\nset Store.productSli 6");
            Assert.Equal("credits: 100", App.Print("Store.credit"));
            Assert.Equal("Unlock Window", App.Print("Store.unlockWindow"));
            Assert.Equal("Get With 100 Credits", App.Print("Store.purchaseButtonText"));

            // Buying spends all 100 credits; after 2.5 s the pack is listed in the beat machine
            // and its sounds are loaded, and HearExample plays the product's sound.
            App.Run("call Store.CloseUnlockWindow\ncall Store.PurchaseItem\nwait 2.5\ncall Store.HearExample");
            Assert.Equal("credits: 0", App.Print("Store.credit"));
            Assert.Equal("Thank You Window", App.Print("Store.thankYouWindow"));
            Assert.Equal("Reload", App.Print("Store.purchaseButtonText"));
            Assert.Equal("0: Default Pack | Found Sounds 01 | User Pack", App.Print("BeatMachine.beatMachDrop"));
            Assert.Contains("Found Tap 1", App.Print("Files.percs"));
            Assert.Equal(11, Scene.Get<Store>().product[6].transform.GetSiblingIndex());
            Assert.True(Scene.Get<Store>().product[6].GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void PurchasesAreRefusedUnpaidAndCompleteWhenPaid()
        {
            App.Start();
            // With no payment made, every route to buy fails: slot 2's item, buy-everything and
            // the generation upgrade set none of their keys and open no windows.
            App.Run("set Store.productSli 2\ncall Store.PurchaseItem\ncall Store.BuyEverything\ncall Message.GenUpgradeOpen\ncall Message.GenUpgradeGetUpgrade\nwait 1");
            Assert.False(PlayerPrefs.HasKey("heavy_kicks_01") || PlayerPrefs.HasKey("buy_everything") || PlayerPrefs.HasKey("generation_upgrade_01"));
            Assert.Equal("Purchase Item", App.Print("Store.purchaseButtonText"));
            Assert.Equal("Thank You Window (inactive)", App.Print("Store.thankYouWindow"));
            Assert.Equal("Generation Upgrade (inactive)", App.Print("Message.genUpgrade"));

            // Each paid step below starts with its own PayForTest call.
            BillingService.PayForTest();
            App.Run("call Store.PurchaseItem\nwait 2.5");
            Assert.Equal("Reload", App.Print("Store.purchaseButtonText"));
            Assert.Equal("Thank You Window", App.Print("Store.thankYouWindow"));
            Assert.Contains("Heavy Kicks 01", App.Print("BeatMachine.beatMachDrop"));
            // A paid purchase leaves the credit count at 0.
            Assert.Equal("credits: 0", App.Print("Store.credit"));

            BillingService.PayForTest();
            // The paid generation upgrade shows its synced thank-you text, and slot 11 then reads
            // You Own This.
            App.Run("call Store.CloseThankYouWindow\ncall Message.GenUpgradeGetUpgrade\nwait 1\nset Store.productSli 11");
            Assert.Equal("You Own This", App.Print("Store.purchaseButtonText"));
            Assert.StartsWith("Congrats! You will now be synced", App.Print("Store.thankYou"));

            BillingService.PayForTest();
            // Buying everything relabels the buy-all button and adds Big Drum Pack 01 to the beat
            // machine's list.
            App.Run("call Store.BuyEverything\nwait 2.5");
            Assert.Equal("Reload All Packs", App.Print("Store.buyAllButtonText"));
            Assert.StartsWith("Congrats! You now have everything", App.Print("Store.thankYou"));
            Assert.Contains("Big Drum Pack 01", App.Print("BeatMachine.beatMachDrop"));
        }

        [Fact]
        public void ButtonReadsByCreditsAndOwnership()
        {
            App.Start();
            BillingService.PayForTest();
            // Slot 2 is bought with payment so that it reads Reload below; three shares then bring
            // 300 credits.
            App.Run("set Store.productSli 2\ncall Store.PurchaseItem\nwait 2.5\ncall Store.CloseThankYouWindow");
            App.Run("call Store.SendSMS\ncall Store.SendSMS\ncall Store.SendSMS\nwait 2.1\ncall Store.CloseUnlockWindow");
            // Paired by index: slot 0 costs 100, slot 2 is owned, slot 10 costs 200 and slot 11
            // costs 300, all within the 300 credits held.
            string[] texts = { "Get With 100 Credits", "Reload", "Get With 200 Credits", "Get With 300 Credits" };
            int[] at = { 0, 2, 10, 11 };
            for (int i = 0; i < at.Length; i++)
            {
                App.Run("set Store.productSli " + at[i]);
                Assert.Equal(texts[i], App.Print("Store.purchaseButtonText"));
            }

            // The loop leaves slot 11 chosen; buying it spends all 300 credits.
            App.Run("call Store.PurchaseItem\nwait 1");
            Assert.Equal("credits: 0", App.Print("Store.credit"));
            Assert.Equal("You Own This", App.Print("Store.purchaseButtonText"));
            // Back on slot 10 with no credits left, the button shows the plain purchase text
            // again.
            App.Run("call Store.Prev");
            Assert.Equal("Purchase Item", App.Print("Store.purchaseButtonText"));
        }

        [Fact]
        public void StartUpAfterAllPacksHidesTrainShowsRedeemAndOffersEverything()
        {
            App.Start();
            BillingService.PayForTest();
            // Buying the all-packs product ID directly, then restarting, checks what start-up
            // shows to an owner of every pack.
            App.Run("call IAPManager.BuyProductID buy_all_packs_01\nwait 2.5");
            App.Restart();
            Assert.Equal("Train (inactive)", App.Print("Store.trainButton"));
            Assert.Equal("Redeem Code", App.Print("Store.redeemCodeButton"));
            Assert.Equal("Reload All Packs", App.Print("Store.buyAllButtonText"));
            // At start-up the get-everything message opens together with the shared background,
            // and closing it turns the background off.
            Assert.Equal("Get Everything", App.Print("Message.getEverything"));
            Assert.Equal("True", App.Print("Message.background.enabled"));
            App.Run("call Message.GetEverythingClose");
            Assert.Equal("Get Everything (inactive)", App.Print("Message.getEverything"));
            Assert.Equal("False", App.Print("Message.background.enabled"));
        }

        [Fact]
        public void MessagesOpenAndCloseWithTheSharedBackground()
        {
            App.Start();
            Assert.Equal("Train (inactive)", App.Print("Store.trainButton"));
            Assert.Equal("Get Everything (inactive)", App.Print("Message.getEverything"));
            App.Run("call Message.GenUpgradeOpen");
            Assert.Equal("True", App.Print("Message.background.enabled"));
            // The training barrier's question names the genre picked in the beat machine's genre
            // dropdown.
            App.Run("call Message.GenUpgradeClose\nset BeatMachine.genreDrop Trap\ncall Message.TrainBarrierOpen");
            Assert.Equal("Generation Upgrade (inactive)", App.Print("Message.genUpgrade"));
            Assert.Equal("Does the beat you just made sound like Trap?", App.Print("Message.trainText"));
            Assert.Equal("Training Barrier", App.Print("Message.trainingBarrier"));
            App.Run("call Message.TrainBarrierClose");
            Assert.Equal("False", App.Print("Message.background.enabled"));
            // Acting on the barrier closes it within a second and leaves the background off.
            App.Run("call Message.TrainBarrierOpen\ncall Message.TrainBarrierAction\nwait 1");
            Assert.Equal("Training Barrier (inactive)", App.Print("Message.trainingBarrier"));
            Assert.Equal("False", App.Print("Message.background.enabled"));
        }

        [Fact]
        public void WrongShareCodeFlashesRedAndCreditsStopAfterFourShares()
        {
            App.Start();
            // An unknown code turns the field red, white again by 0.8 s, and grants no credits.
            App.Run("set Store.shareCodeField nocode\ncall Store.EnterShareCode");
            Assert.Equal(Color.red, Scene.Get<Store>().shareCodeField.GetComponent<UnityEngine.UI.Image>().color);
            App.Run("wait 0.8");
            Assert.Equal(Color.white, Scene.Get<Store>().shareCodeField.GetComponent<UnityEngine.UI.Image>().color);
            Assert.Equal("credits: 0", App.Print("Store.credit"));

            // Four shares reach 400 credits; a fifth share after closing the unlock window is
            // refused with the error window, the unlock window stays shut, and the credits stay at
            // 400.
            App.Run("call Store.SendSMS\ncall Store.SendSMS\ncall Store.SendSMS\ncall Store.SendSMS\nwait 2.1\ncall Store.CloseUnlockWindow\ncall Store.SendSMS\nwait 2.1");
            Assert.Equal("credits: 400", App.Print("Store.credit"));
            Assert.Equal("Error Window", App.Print("Store.errorWindow"));
            Assert.StartsWith("You have already earned the maximum", App.Print("Store.errorText"));
            Assert.Equal("Unlock Window (inactive)", App.Print("Store.unlockWindow"));
        }
    }
}
