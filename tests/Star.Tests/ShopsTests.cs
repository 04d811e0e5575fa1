/*
 * Drives the money and experience shops from the lineup screen and checks what a purchase grants.
 * With no store attached, a tap on a pack only shows a message, so the tests send BuySuccess,
 * BuyCancel or BuyFail to the _MainEntry object themselves, along with a product id. Product takes
 * that id from the string literals inside the game's own BuySuccess method, so the tests use the
 * same ids the game grants for.
 */
using System;
using System.Linq;
using System.Reflection;
using STAR.Player;
using UnityEngine;
using Xunit;

namespace Star.Tests
{
    /// <summary>The shops: no store answers here, so only a test plays the store's reply.</summary>
    public class ShopsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from wiped saves, with
        /// one new save, on the lineup screen.
        /// </summary>
        public ShopsTests()
        {
            Game.ClearSaves();
            Game.NewSave("Hero1");
            Game.Tap("ChooseLevel/Lineup");
        }

        /// <summary>The product id that the game's own BuySuccess grants for, found by its ending.</summary>
        private static string Product(string ending)
        {
            MethodInfo buy = typeof(PhoneUIFunctions.InAppPurchase).GetMethod("BuySuccess");
            byte[] il = buy.GetMethodBody().GetILAsByteArray();
            // Looks for the ldstr opcode (0x72) followed by a four-byte token whose top byte 0x70
            // marks a user string. The bound i + 4 < il.Length keeps the token bytes at i+1 to i+4
            // inside the array.
            for (int i = 0; i + 4 < il.Length; i++)
            {
                int token = BitConverter.ToInt32(il, i + 1);
                if (il[i] == 0x72 && (token >> 24) == 0x70)
                {
                    string s = buy.Module.ResolveString(token);
                    if (s.EndsWith(ending))
                    {
                        return s;
                    }
                }
            }
            // No literal in BuySuccess ends with the given text, so the test fails here with that
            // text as the message.
            throw new ArgumentException(ending);
        }

        private static void StoreReplies(string message, string product)
        {
            GameObject.Find("_MainEntry").SendMessage(message, product);
            // SendMessage reaches each component on _MainEntry that has a method of that name. The
            // frames let the grant and the screen changes land before the asserts run.
            Game.Frames(2);
        }

        [Fact]
        public void AnUnpaidPurchaseGrantsNothing()
        {
            Game.Tap("Lineup/Widgets/MoneyShop");
            Game.Tap("MoneyShop/Coins/Coin1");
            Assert.Equal("No payment can be made right now.", Game.Find("ConfirmWindow/Widgets/Text").Text);
            Assert.False(Game.Shows("Waiting"));
            Assert.Equal(0, PlayerManager.Data.ActiveSlot.Money);
            Game.Tap("ConfirmWindow/Widgets/Confirm");
            Game.Tap("MoneyShop/Close");
            Assert.True(Game.Shows("Lineup"));

            Game.Tap("Lineup/Widgets/ExpShop");
            Game.Tap("ExpShop/Exps/Exp3");
            Assert.Equal("No payment can be made right now.", Game.Find("ConfirmWindow/Widgets/Text").Text);
            Assert.Equal(0, PlayerManager.Data.ActiveSlot.XP);
            Game.Tap("ConfirmWindow/Widgets/Confirm");

            // The test expects level 2 to count as the top, so Exp1 is refused with the top-level
            // message.
            PlayerManager.Data.ActiveSlot.Level = 2;
            Game.Tap("ExpShop/Exps/Exp1");
            Assert.Equal("Your hero is already at the top level.", Game.Find("ConfirmWindow/Widgets/Text").Text);
        }

        [Fact]
        public void AStoreReplyGrantsWhatItsProductSaysAndSaves()
        {
            Game.Tap("Lineup/Widgets/MoneyShop");
            StoreReplies("BuySuccess", Product("Coin001"));
            Assert.Equal(12000, PlayerManager.Data.ActiveSlot.Money);
            Assert.Equal("12000", Game.Find("MoneyShop/Money").Text);
            Assert.Equal("Payment done. Thank you!", Game.Find("ConfirmWindow/Widgets/Text").Text);
            Assert.Contains("Money=\"12000\"", Game.SaveFile());

            Game.Tap("ConfirmWindow/Widgets/Confirm");
            Game.Tap("MoneyShop/Close");
            Game.Tap("Lineup/Widgets/ExpShop");
            StoreReplies("BuySuccess", Product("Exp01"));
            Assert.Equal(2, PlayerManager.Data.ActiveSlot.Level);
            Assert.Contains("Level=\"2\"", Game.SaveFile());
        }

        [Fact]
        public void AFailedOrCancelledReplyGrantsNothing()
        {
            Game.Tap("Lineup/Widgets/MoneyShop");
            // Waiting is shown by hand before each reply so the asserts can check that the reply
            // hides it. A cancel carries no product, so its id is empty.
            PhoneUIFunctions.Waiting.Show();
            StoreReplies("BuyCancel", string.Empty);
            Assert.False(Game.Shows("Waiting"));
            PhoneUIFunctions.Waiting.Show();
            StoreReplies("BuyFail", Product("Coin004"));
            Assert.False(Game.Shows("Waiting"));
            Assert.Equal("The payment failed.", Game.Find("ConfirmWindow/Widgets/Text").Text);
            Assert.Equal(0, PlayerManager.Data.ActiveSlot.Money);
        }
    }
}
