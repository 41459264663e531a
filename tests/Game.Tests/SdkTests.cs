/*
 * Drives the Google Play Games and Qihoo wrappers through Launcher session commands, with the
 * phone's accounts given as JSON. Each test starts through Start or Play.Menu and clicks what the
 * demo or the phone shows. It then asserts on the screen text, the log, or events raised by the
 * static managers. Sign-in, the phone's shown list and the event handlers are static. Start resets
 * the first two, and each test that subscribes removes its handlers in finally.
 */
using System.Collections;
using System.Collections.Generic;
using Launcher;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The 001_part SDK wrappers against the phone stand-in, through the Launcher's commands.
    public class SdkTests
    {
        /// <summary>
        /// The phone JSON describes the account and friends the phone reports. Signing out and
        /// clearing Shown drop whatever an earlier test left in those static places.
        /// </summary>
        static Session Start(string name, string phone)
        {
            var session = Play.Offline("sdk-" + name, phone);
            GPGSAndroid.SignOut();
            AndroidPhone.Shown.Clear();
            return session;
        }

        [Fact]
        public void DemoSignsInShowsTheFriendsAndSignOutClearsThem()
        {
            // One account with one friend, so the screen lines below can be matched exactly.
            var session = Start("demo", "{\"id\":\"g-7\",\"name\":\"Hans\",\"friends\":[{\"id\":\"g-8\",\"name\":\"Fritz\"}]}");
            session.Execute("add Demo");
            // Before sign-in the demo offers only the SignIn button.
            Assert.Contains("gui [SignIn]", session.Execute("screen"));
            session.Execute("click \"SignIn\"");
            session.Execute("click \"LoadFirends\"");
            string screen = session.Execute("screen");
            Assert.Contains("gui PlayerId : g-7, PlayerName : Hans", screen);
            Assert.Contains("gui [\"playerId : g-8, playerName : Fritz", screen);
            session.Execute("click \"SignOut\"");
            screen = session.Execute("screen");
            Assert.Contains("gui [SignIn]", screen);
            // Signing out returns to the SignIn button and removes the friend list.
            Assert.DoesNotContain("gui [\"playerId", screen);
        }

        [Fact]
        public void InvitePlayersAutoMatchOpensARoomOfTheLocalPlayerUntilLeft()
        {
            var session = Start("room", "{\"name\":\"Hans\"}");
            var events = new List<string>();
            System.Action created = () => events.Add("created");
            System.Action connected = () => events.Add("connected");
            System.Action left = () => events.Add("left");
            // The handlers record the order in which the three room events arrive.
            GPGSManager.RoomRoomJoinedOrCreatedEvent += created;
            GPGSManager.ConnectedToRoomEvent += connected;
            GPGSManager.LeftRoomEvent += left;
            try
            {
                session.Execute("add Demo");
                session.Execute("click \"SignIn\"");
                session.Execute("click \"InvitePlayers\"");
                session.Execute("click \"Auto-match\"");
                // The short waits let the room callbacks arrive before the next click and the
                // assertion.
                session.Execute("wait 0.1");
                session.Execute("click \"LeaveRoom\"");
                session.Execute("wait 0.1");
                // The room is reported created, then connected, then left after LeaveRoom.
                Assert.Equal(new[] { "created", "connected", "left" }, events);
            }
            finally
            {
                GPGSManager.RoomRoomJoinedOrCreatedEvent -= created;
                GPGSManager.ConnectedToRoomEvent -= connected;
                GPGSManager.LeftRoomEvent -= left;
            }
        }

        [Fact]
        public void QihooLoginGivesTheLocalUserAndPayAnswersUnpaid()
        {
            var session = Start("qihoo", "{\"id\":\"q-5\"}");
            var answers = new List<string>();
            System.Action<string> user = info => answers.Add(info);
            System.Action<string> pay = info => answers.Add(info);
            QihooAndroidManager.OnGetUserInfoEvent += user;
            QihooAndroidManager.OnPayCompleted += pay;
            try
            {
                // Login is called on the binding directly; the click answers the phone's login
                // prompt.
                QihooAndroidBinding.Login();
                session.Execute("click \"Log in\"");
                session.Execute("wait 0.1");
                QihooAndroidBinding.FixedPay("order-1", "Diamonds", "pack1", "Hans", "q-5", "99", "{}");
                session.Execute("wait 0.1");
                // Two answers arrive: the user info JSON first, then the pay result.
                Assert.Equal(2, answers.Count);
                Assert.Equal("q-5", ((Hashtable)MiniJSON.jsonDecode(answers[0]))["id"]);
                // The pay answer carries error_code "1", which the test name calls unpaid.
                Assert.Equal("1", ((Hashtable)MiniJSON.jsonDecode(answers[1]))["error_code"]);
            }
            finally
            {
                QihooAndroidManager.OnGetUserInfoEvent -= user;
                QihooAndroidManager.OnPayCompleted -= pay;
            }
        }

        [Fact]
        public void QihooLoginRefusedStopsThePurchaseAndTheNextBuyAsksAgain()
        {
            using (var play = Play.Menu("qihoo-refused"))
            {
                play.Type("click UI/Main/MainPanel/ShopButton", "wait 1");
                // Buying the second shop row without a Qihoo user brings up the phone's 360 login
                // first.
                Assert.Contains("phone [login] 360 login", play.Type("click ShopPopup.ShopTable[1].Buy", "screen"));
                // Cancelling the login is reported back as setUserInfoFailed, and no pay request
                // is sent.
                string refused = play.Type("click \"Cancel\"", "wait 3", "screen");
                Assert.Contains("log Phone sends QihooAndroidManager.setUserInfoFailed", refused);
                Assert.DoesNotContain("[pay]", refused);
                // The refusal is not remembered: the next Buy shows the login again.
                Assert.Contains("phone [login] 360 login", play.Type("click ShopPopup.ShopTable[1].Buy", "screen"));
            }
        }
    }
}
