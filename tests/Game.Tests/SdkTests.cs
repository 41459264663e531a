using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Launcher;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The 001_part SDK wrappers against the phone stand-in, through the Launcher's commands.
    public class SdkTests
    {
        static Session Start(string name, string phone, [CallerFilePath] string source = "")
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-sdk-" + name);
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "phone.json"), phone);
            var session = new Session(Settings.Parse(new[] { "--server", "http://127.0.0.1:9", "--data", data, "--content", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..")) }));
            session.Start();
            GPGSAndroid.SignOut();
            AndroidPhone.Shown.Clear();
            return session;
        }

        [Fact]
        public void DemoSignsInShowsTheFriendsAndSignOutClearsThem()
        {
            var session = Start("demo", "{\"id\":\"g-7\",\"name\":\"Hans\",\"friends\":[{\"id\":\"g-8\",\"name\":\"Fritz\"}]}");
            session.Execute("add Demo");
            Assert.Contains("gui [SignIn]", session.Execute("screen"));
            session.Execute("click \"SignIn\"");
            session.Execute("click \"LoadFirends\"");
            string screen = session.Execute("screen");
            Assert.Contains("gui PlayerId : g-7, PlayerName : Hans", screen);
            Assert.Contains("gui [\"playerId : g-8, playerName : Fritz", screen);
            session.Execute("click \"SignOut\"");
            screen = session.Execute("screen");
            Assert.Contains("gui [SignIn]", screen);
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
            GPGSManager.RoomRoomJoinedOrCreatedEvent += created;
            GPGSManager.ConnectedToRoomEvent += connected;
            GPGSManager.LeftRoomEvent += left;
            try
            {
                session.Execute("add Demo");
                session.Execute("click \"SignIn\"");
                session.Execute("click \"InvitePlayers\"");
                session.Execute("click \"Auto-match\"");
                session.Execute("wait 0.1");
                Assert.Contains("phone [waiting] Waiting room: Hans joined, waiting for 1-3 more", session.Execute("screen"));
                session.Execute("click \"LeaveRoom\"");
                session.Execute("wait 0.1");
                Assert.DoesNotContain("phone [waiting]", session.Execute("screen"));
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
                QihooAndroidBinding.Login();
                session.Execute("click \"Log in\"");
                session.Execute("wait 0.1");
                QihooAndroidBinding.FixedPay("order-1", "Diamonds", "pack1", "Hans", "q-5", "99", "{}");
                session.Execute("wait 0.1");
                Assert.Equal(2, answers.Count);
                Assert.Equal("q-5", ((Hashtable)MiniJSON.jsonDecode(answers[0]))["id"]);
                Assert.Equal("1", ((Hashtable)MiniJSON.jsonDecode(answers[1]))["error_code"]);
                Assert.Contains("360 pay: Diamonds 99 (pack1) order order-1: not paid", session.Execute("screen"));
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
            using (var play = new Play("qihoo-refused"))
            {
                play.Run("wait 2", "click Level1.Country.OnGermanyClick", "wait 3", "click UI/Main/MainPanel/ShopButton", "wait 1");
                Assert.Contains("phone [login] 360 login", play.Type("click ShopPopup.ShopTable[1].Buy", "screen"));
                string refused = play.Type("click \"Cancel\"", "wait 3", "screen");
                Assert.Contains("log Phone sends QihooAndroidManager.setUserInfoFailed", refused);
                Assert.DoesNotContain("[pay]", refused);
                Assert.Contains("phone [login] 360 login", play.Type("click ShopPopup.ShopTable[1].Buy", "screen"));
            }
        }
    }
}
