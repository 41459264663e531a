// Level2's platform extras: the back key, the return reminder, the ads, analytics, the menu music
// and the click sound of the menu's buttons.
using UnityEngine;

namespace Launcher
{
    public static partial class Level2Scene
    {
        static partial void Extras(Transform ui)
        {
            UiKit.Add<AndroidBack>("AndroidBack", ui);
            UiKit.Add<LocalNotificationManager>("LocalNotificationManager", ui);
            var ad = UiKit.Make("AD", ui);
            ad.AddComponent<ADInit>();
            ad.AddComponent<AD>();
            UiKit.Add<Analytics>("Analytics", ui);
            var music = UiKit.Make("UIBackgroundMusic", ui);
            music.AddComponent<UIBackgroundMusic>().bgMusic = music.AddComponent<AudioSource>();
            foreach (BoxCollider button in ui.GetComponentsInChildren<BoxCollider>(true))
            {
                button.gameObject.AddComponent<UIButtonSound>();
            }
        }
    }
}
