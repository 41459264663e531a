// Level2's social pages: the main menu's buttons to the achievements, leaderboard, profile, settings,
// change name and log in or register popups, and their insides (buttons bound to their models'
// commands; the values show as the popups' root contexts' data), the achievement banner, the daily
// bonus popup (opened by PageController.ClickDailyBouns, which nothing in the game calls) and the
// Facebook connector the leaderboard's Facebook button uses.
using UnityEngine;

namespace Launcher
{
    public static partial class Level2Scene
    {
        static partial void SocialPopups(Transform ui)
        {
            var pages = ui.gameObject;
            var menu = ui.Find("Main/MainPanel");
            UiKit.Button(menu, "AchievementButton", pages, "ClickAchievement");
            Command(menu, "LeaderboardButton", "MainPage.ClickLeaderboard");
            UiKit.Button(menu, "ProfileButton", pages, "ClickProfile");
            UiKit.Button(menu, "SettingButton", pages, "ClickSetting");
            UiKit.Button(menu, "ChangeNameButton", pages, "ClickChangeName");
            UiKit.Button(menu, "LoginButton", pages, "ClickLoginOrRegister");
            UiKit.Add<FBConnect>("FBConnect", ui);

            // Achievements: a row a group (its claim button on the row's item), the Google Play button.
            var achievement = ui.Find("AchievementPopup");
            var list = UiKit.Make("List", achievement);
            list.AddComponent<UIGrid>();
            list.AddComponent<UICenterOnChild>();
            var rows = list.AddComponent<NguiItemsSourceBinding>();
            rows.Path = "Achievement.AchievementTable";
            var row = UiKit.Make("Row", achievement);
            Command(row.transform, "Receive", "OnReceiveButtonClick");
            row.transform.Find("Receive").gameObject.AddComponent<NguiVisibilityBinding>().Path = "CanReceiveReward";
            row.SetActive(false);
            rows._itemTemplate = row;
            Command(achievement, "GooglePlay", "Achievement.OnAchievementClick");

            // The unlock banner: scales in, plays the new star, holds 2 s and scales out.
            var unlock = ui.Find("AchievementUnlock");
            unlock.localScale = Vector3.zero;
            var scale = unlock.gameObject.AddComponent<TweenScale>();
            scale.from = Vector3.zero;
            scale.to = Vector3.one;
            scale.duration = 0.2f;
            scale.enabled = false;
            var banner = unlock.GetComponent<AchievementUnlock>();
            banner.tween = unlock.gameObject.AddComponent<UIPlayTween>();
            banner.tween.tweenTarget = unlock.gameObject;
            banner.tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
            banner.achievementName = UiKit.Label(unlock, "Name");
            for (int i = 0; i < banner.stars.Length; i++)
            {
                var star = UiKit.Sprite(unlock, "Star" + (i + 1), "Star");
                banner.stars[i] = star.gameObject.AddComponent<UIPlayAnimation>();
                banner.stars[i].target = star.gameObject.AddComponent<Animation>();
                banner.stars[i].clipName = "Star";
                banner.stars[i].ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            }

            // Leaderboard: each tab's LeaderboardInit asks for its list when the popup first opens.
            var leaderboard = ui.Find("LeaderboardPopup");
            UiKit.Add<LeaderboardInit>("TopPlayers", leaderboard);
            UiKit.Add<LeaderboardInit>("Friends", leaderboard).isFriend = true;
            Command(leaderboard, "TopPlayersTab", "OnClickTopPlayers");
            Command(leaderboard, "FriendsTab", "OnClickFriends");
            Command(leaderboard, "Facebook", "OnClickFacebook");

            var profile = ui.Find("ProfilePopup");
            Command(profile, "Account", "Profile.OnAccountClicked");
            Command(profile, "VSRating", "Profile.ClickVSRating");
            Command(profile, "Setting", "Profile.ClickSetting");
            Command(ui.Find("VSRatingPopup"), "Back", "Back");

            // The menu music the settings switch (UIBackgroundMusic loads it by name; art is a placeholder).
            EngineHost.RegisterResource("Audio/MainMenuBgMusic", () => new AudioClip { name = "MainMenuBgMusic" });
            var setting = ui.Find("SettingPopup");
            Command(setting, "Music", "OnClickMusic");
            Command(setting, "Sound", "OnClickSound");

            var changeName = ui.Find("ChangeNamePopup");
            Command(changeName, "Input", "OnInputClicked");
            Command(changeName, "Ok", "OnButtonClicked");

            var login = ui.Find("LoginOrRegisterPopup");
            Command(login, "Button", "ClickButton");
            Command(login, "Button2", "ClickButton2");

            UiKit.Sprite(ui.Find("DailyBounsPopup"), "Background", "DailyBouns");
        }
    }
}
