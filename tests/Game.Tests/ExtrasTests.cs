/*
 * Each test starts its own Launcher session with no reachable server (Play.Offline, a fresh data
 * folder per name), adds one component by name through session commands, drives it with key,
 * click, pause and wait commands, and then checks engine state, the engine log, the call records
 * kept by ChartBoostAndroid and AndroidPhone, or files on disk. The last test is the exception: it
 * uses a full Play with the in-process server, so ServerTest's requests get real answers.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The platform extras and the dev scripts, each attached or pressed as a player of the Launcher does.
    public class ExtrasTests
    {
        [Fact]
        public void TestCompressLogsAZipperTextThatUnzipsToTheSampleItCompressed()
        {
            var session = Play.Offline("extras-compress");
            session.Execute("add TestCompress");
            // The first log line containing "temp2" is split on spaces, with empty entries
            // dropped; words[0] is taken as the length of the plain text and words[3] as the
            // zipped text.
            string[] words = EngineHost.Log.First(l => l.Contains("temp2")).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            string plain = Zipper.UnzipString(words[3]);
            Assert.Equal(int.Parse(words[0]), plain.Length);
            Assert.StartsWith("-42448|39.26802|", plain);
            Assert.EndsWith("|0.8369278", plain);
            // Zipping the unzipped text again must give back the same string, so the compressed
            // form does not vary between runs.
            Assert.Equal(words[3], Zipper.ZipString(plain));
        }

        [Fact]
        public void KeyEventTesterSpeedsUpWhileFiveIsDownAndRestoresTheScaleAfter()
        {
            var session = Play.Offline("extras-keys");
            session.Execute("add KeyEventTester");
            // Right after the Alpha5 key the time scale is 2, and within 0.03 s of simulated time
            // it is back to 1.
            session.Execute("key Alpha5");
            Assert.Equal(2f, Time.timeScale);
            session.Execute("wait 0.03");
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void BackAsksToQuitAndQuitSchedulesTheReminder()
        {
            var session = Play.Offline("extras-back");
            session.Execute("add AndroidBack");
            session.Execute("add LocalNotificationManager");
            session.Execute("key Escape");
            var text = MonoSingleton<LanguageManager>.inst;
            // The prompt is built from LanguageManager texts, so the check follows the session's
            // language instead of fixed English.
            Assert.Contains("phone [alert] " + text.GetText("INFO") + ": " + text.GetText("QuitMsg"), session.Execute("screen"));
            // Choosing NO must leave QuitRequested false; the second Escape then has to open the
            // prompt again.
            session.Execute("click \"" + text.GetText("NO") + "\"");
            session.Execute("wait 0.1");
            Assert.False(EngineHost.QuitRequested);
            session.Execute("key Escape");
            session.Execute("click \"" + text.GetText("Quit") + "\"");
            session.Execute("wait 0.1");
            Assert.True(EngineHost.QuitRequested);
            // 172800 seconds is 48 hours; the notification is found by the id that
            // LocalNotificationManager stored under NotificationId.
            Assert.Equal(172800L, AndroidPhone.Notifications[PlayerPrefs.GetInt("NotificationId")].SecondsFromNow);
        }

        [Fact]
        public void PauseSchedulesTheReminderAndResumeCancelsIt()
        {
            var session = Play.Offline("extras-notify");
            session.Execute("add LocalNotificationManager");
            session.Execute("pause");
            int id = PlayerPrefs.GetInt("NotificationId");
            Assert.Equal(172800L, AndroidPhone.Notifications[id].SecondsFromNow);
            // Resuming must remove the notification under the same id that pause stored.
            session.Execute("resume");
            Assert.False(AndroidPhone.Notifications.ContainsKey(id));
        }

        [Fact]
        public void AdAsksForTheInterstitialTwoSecondsAfterStartOnlyWhenAdsAreOn()
        {
            var session = Play.Offline("extras-ad");
            // With ads off, AD records no show calls; after 3 s only ADInit's three calls are
            // there.
            Player.Instance.ADShow = false;
            session.Execute("add ADInit");
            session.Execute("add AD");
            session.Execute("wait 3");
            Assert.Equal(new[] { "init", "onStart", "cacheInterstitial" }, ChartBoostAndroid.Calls);
            Player.Instance.ADShow = true;
            // With ads on, the count is still 3 after 1.5 s and the two show calls appear by 2.5
            // s, which puts the request at about 2 s after start; no second init is recorded.
            session.Execute("add AD");
            session.Execute("wait 1.5");
            Assert.Equal(3, ChartBoostAndroid.Calls.Count);
            session.Execute("wait 1");
            Assert.Equal(new[] { "init", "onStart", "cacheInterstitial", "hasCachedInterstitial", "showInterstitial" }, ChartBoostAndroid.Calls);
        }

        [Fact]
        public void MoveByKeysMovesItsOwnViewAlongThePressedKey()
        {
            var session = Play.Offline("extras-move");
            // offlineMode is static, so it is reset in finally; otherwise later tests would run in
            // offline mode.
            PhotonNetwork.offlineMode = true;
            try
            {
                session.Execute("add PhotonView Demo");
                session.Execute("add MoveByKeys Demo");
                session.Execute("key D");
                session.Execute("key W");
                Vector3 position = GameObject.Find("Demo").transform.position;
                // D moves along x and W along z by the same 10/30, compared to 4 decimal places.
                Assert.Equal(10f / 30f, position.x, 4);
                Assert.Equal(10f / 30f, position.z, 4);
            }
            finally
            {
                PhotonNetwork.offlineMode = false;
            }
        }

        [Fact]
        public void RecordPNGSavesAPictureOfEachFilledUnitNamedByItsCode()
        {
            var session = Play.Offline("extras-record");
            // The trailing "/" is kept because dirPrefix is joined straight to the subfolder name.
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-extras-record", "pictures") + "/";
            // The DE folder is created first so RecordPNG has a folder to write its pictures into.
            Directory.CreateDirectory(dir + "DE");
            session.Execute("add Camera Recorder");
            session.Execute("add BoneAnimation Recorder/DE/GE1_Rifleman");
            session.Execute("add BoneAnimation Recorder/DE/GE2_Gunner");
            session.Execute("add RecordPNG Recorder dirPrefix=" + dir + " FillingDE");
            session.Execute("wait 3");
            // Each file is named by the part of the object name before the underscore
            // (GE1_Rifleman gives GE1.png); sorting makes the order of writing irrelevant.
            Assert.Equal(new[] { "GE1.png", "GE2.png" }, Directory.GetFiles(dir + "DE").Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void ServerTestSendsItsRequestsAndLogsTheServersDecryptedAnswers()
        {
            using (var play = new Play("server-test"))
            {
                play.Run("wait 2");
                // Both counters are read first, so only the requests and log lines of this run are
                // counted.
                int before = ServerTest.count, logged = EngineHost.Log.Count;
                play.Type("add ServerTest Load indexMax=20", "wait 3");
                Assert.Equal(20, ServerTest.count - before);
                // Each of the 20 answers must be logged as decrypted JSON carrying these params.
                Assert.Equal(20, EngineHost.Log.Skip(logged).Count(l => l.Contains("\"params\":[\"-32010\",\"NewUser\"]")));
            }
        }
    }
}
