// Level1: the profile download with its loading bar and, for a new player, the country popup.
using UnityEngine;

namespace Launcher
{
    public static class Level1Scene
    {
        /// UI root with PageController and the masks; "Level1" holds the root context (RootLevel1:
        /// Country, Loading) with "CountryPopup" under it; "AlertPopup"; the persistent LoadAllModels.
        public static void Build()
        {
            var ui = UiKit.Root("UI").transform;
            Common.Pages(ui);
            var level1 = UiKit.Make("Level1", ui);
            level1.AddComponent<NguiRootContext>();
            level1.AddComponent<global::Level1>().View = level1.GetComponent<NguiRootContext>();
            UiKit.Sprite(level1.transform, "LoadingBar", "LoadingBar");
            var country = UiKit.Popup(level1.transform, "CountryPopup");
            UiKit.Sprite(country.transform, "Germany", "Germany");
            UiKit.Sprite(country.transform, "Soviet", "Soviet");
            Common.AlertPopup(ui);
            if (Object.FindObjectOfType(typeof(LoadAllModels)) == null) UiKit.Make("LoadAllModels").AddComponent<LoadAllModels>();
        }
    }
}
