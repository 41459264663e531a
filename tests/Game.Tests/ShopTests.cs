/*
 * Tests the shop, the pushed unit and the pushed pack from the main menu, reading the screen text
 * after clicks and waits. Purchases fail while the phone's Qihoo pay answer is unpaid. A paid
 * purchase is shown by writing the credited amount into the server's saved player file with
 * SetPlayer and letting the client fetch it. Each test owns a Play from Play.Menu and disposes it
 * at the end.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// The shop, the recommended unit and the recommended pack, opened from the main menu.
    public class ShopTests
    {
        /// Stops the server, changes a number in the player's file (as the payment server or an
        /// earlier play would have) and starts it again.
        static string SetPlayer(Play play, string key, int value)
        {
            // The server is stopped during the edit and started after it, so the new value is
            // already in the file when the server runs again. The first JSON file in the server
            // folder is taken as the player's.
            play.StopServer();
            string file = Directory.GetFiles(Path.Combine(play.Folder, "server"), "*.json")[0];
            JsonObject p = (JsonObject)JsonNode.Parse(File.ReadAllText(file));
            // The value replaces the key at the top level of the player's JSON, or adds it if the
            // key is absent.
            p[key] = value;
            File.WriteAllText(file, p.ToJsonString());
            play.StartServer();
            // Returns the path so a test can check the server's later writes to the same file.
            return file;
        }

        [Fact]
        public void ShopPurchaseFailsUnpaidAndWhenPaidTheClientFetchesTheCredit()
        {
            using (var play = Play.Menu("shop"))
            {
                string shop = play.Type("click UI/Main/MainPanel/ShopButton", "wait 1", "screen");
                Assert.Contains("data ShopPopup.ShopTable[0].Name = Handful of Diamonds", shop);
                Assert.Contains("data ShopPopup.ShopTable[2].Price = $9.99", shop);
                // The unpaid answer shows Purchase failed and leaves the starting 50 diamonds.
                string failed = play.Type("click UI/ShopPopup/List/Grid/Pack(Clone)/Buy", "click \"Log in\"", "wait 3", "screen");
                Assert.Contains("data AlertPopup.MsgText = Purchase failed.", failed);
                Assert.Contains("data Main.Player.Gold = 50", failed);

                // The payment server's credit for the pack; the server stand-in gives none by itself.
                SetPlayer(play, "gold", 110);
                // A static switch on the phone; finally resets it so later tests get unpaid
                // answers again.
                AndroidPhone.QihooPayAnswersPaid = true;
                try
                {
                    string paid = play.Type("click ShopPopup.ShopTable[2].Buy", "wait 3", "screen");
                    // After the paid answer the client shows the 110 written above.
                    Assert.Contains("data Main.Player.Gold = 110", paid);
                }
                finally
                {
                    AndroidPhone.QihooPayAnswersPaid = false;
                }
            }
        }

        [Fact]
        public void PushUnitIsRefusedWithoutDiamondsAndBoughtWithThem()
        {
            using (var play = Play.Menu("push-unit"))
            {
                string refused = play.Type("click Main.MainPage.OnClickPushUnit", "wait 1",
                    "click UI/PushUnitPopup/Buy", "wait 1", "screen");
                Assert.Contains("data PushUnitPopup.UnitInfo.UnitName = Bomber", refused);
                // With 50 diamonds the 120 price is refused, and the alert offers the shop.
                Assert.Contains("data PushUnitPopup.PushUnit.PriceText = 120", refused);
                Assert.Contains("data AlertPopup.ButtonText = SHOP", refused);

                string file = SetPlayer(play, "gold", 200);
                // Waits 4 s after the server restart, then reopens the unit popup and buys.
                string bought = play.Run("wait 4", "click Main.MainPage.OnClickPushUnit", "wait 1", "click UI/PushUnitPopup/Buy", "wait 2", "screen");
                // 200 - 120 = 80 diamonds remain, and the saved army now lists GF3 as opened.
                Assert.Contains("data Main.Player.Gold = 80", bought);
                Assert.Contains("\"GF3\": \"0,1\"", File.ReadAllText(file));
                Assert.True(ArmyManager.Inst.IsOpen("F3"));
            }
        }

        [Fact]
        public void PushPackPopsByItselfAfterThePushUnitAndItsPurchaseFailsUnpaid()
        {
            using (var play = Play.Menu("push-pack"))
            {
                // After 4 s the pushed unit popup is up and neither pack title is on screen.
                string unit = play.Run("wait 4", "screen");
                Assert.Contains("data PushUnitPopup.PushUnit.PriceText = 120", unit);
                Assert.DoesNotContain("TitleText = Chest of Diamonds", unit);
                Assert.DoesNotContain("TitleText = Supply Pack", unit);

                string pack = play.Run("wait 4", "screen");
                // Which popup appears depends on the chosen pack id: push_pack_2 uses the diamond
                // popup, and any other id the general one.
                string popup = PushPackManager.inst.pushPackId == "push_pack_2" ? "PushPackDiamondPopup" : "PushPackPopup";
                Assert.Contains("data " + popup + ".Price = ", pack);
                // The pack popup replaces the unit popup.
                Assert.DoesNotContain("data PushUnitPopup.", pack);
                string failed = play.Type("click UI/" + popup + "/Buy", "click \"Log in\"", "wait 3", "screen");
                Assert.Contains("data AlertPopup.MsgText = Purchase failed.", failed);
            }
        }
    }
}
