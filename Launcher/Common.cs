// Pieces the menu and battle UI scenes share (Level1, Level2, FightUIScene): PageController with its
// MaskController and the two masks, the alert popup, the message box, the floating text messages and
// the commander's speech box.
using UnityEngine;

namespace Launcher
{
    public static class Common
    {
        /// PageController and MaskController on the UI root (Freeze looks for the UICamera below
        /// it), with "FirstMask" and "SecondMask": popups whose clickable child holds Mask and
        /// CloseMyself.
        public static PageController Pages(Transform ui)
        {
            var first = MaskPopup(ui, "FirstMask", "ClickFirstMask");
            var second = MaskPopup(ui, "SecondMask", "ClickSecondMask");
            var masks = ui.gameObject.AddComponent<MaskController>();
            masks.firstMask = first.gameObject;
            masks.secondMask = second.gameObject;
            var pages = ui.gameObject.AddComponent<PageController>();
            pages.firstMask = first;
            pages.secondMask = second;
            pages.first = first.transform.Find("Button").GetComponent<Mask>();
            pages.second = second.transform.Find("Button").GetComponent<Mask>();
            return pages;
        }

        static PageTween MaskPopup(Transform ui, string name, string function)
        {
            var popup = UiKit.Popup(ui, name);
            UiKit.Sprite(popup.transform, "Background", "Mask");
            var button = UiKit.Button(popup.transform, "Button");
            var close = button.AddComponent<CloseMyself>();
            close.functionName = function;
            button.AddComponent<Mask>().cm = close;
            return popup.GetComponent<PageTween>();
        }

        /// "AlertPopup": the shared AlertPop context (title, message, buttons) bound by AlertPopLogic.
        public static GameObject AlertPopup(Transform ui)
        {
            var popup = UiKit.Popup(ui, "AlertPopup");
            popup.AddComponent<NguiRootContext>();
            popup.AddComponent<AlertPopLogic>().View = popup.GetComponent<NguiRootContext>();
            UiKit.Sprite(popup.transform, "Background", "AlertBackground");
            foreach (string button in new[] { "OnButtonClicked", "OnButton1Clicked", "OnButton2Clicked" })
            {
                var go = UiKit.Button(popup.transform, button.Replace("On", "").Replace("Clicked", ""));
                go.AddComponent<CloseMyself>().functionName = "ClickSecondMask";
                go.AddComponent<NguiCommandBinding>().Path = button;
            }
            return popup;
        }

        /// "MessageBox": active (scaled to nothing) so that MessageBox.inst finds it before it is shown.
        public static GameObject MessageBox(Transform ui)
        {
            var popup = UiKit.Popup(ui, "MessageBox", true);
            popup.AddComponent<MessageBox>().MsgLabel = UiKit.Label(popup.transform, "MsgLabel");
            return popup;
        }

        /// "CommanderDialog": the commander's face and speech (tutorial, unlock announcements).
        public static void CommanderDialog(Transform ui)
        {
            var commander = UiKit.Make("CommanderDialog", ui);
            commander.AddComponent<BoxCollider>();
            var dialog = commander.AddComponent<CommanderDialog>();
            dialog.panel = UiKit.Make("Panel", commander.transform);
            dialog.textLabel = UiKit.Label(dialog.panel.transform, "Text");
            dialog.faceSprite = UiKit.Sprite(dialog.panel.transform, "Face");
            dialog.faceSprite.transform.localPosition = new Vector3(-300, 0, 0);
        }

        /// The fading text messages (TxtMsgPage.PopTxtMsg), three lines.
        public static TxtMsgPage TxtMsg(Transform ui)
        {
            var page = UiKit.Make("TxtMsgPage", ui);
            var lines = new UILabel[3];
            for (int i = 0; i < lines.Length; i++) lines[i] = UiKit.Label(page.transform, "Msg" + i);
            var txt = page.AddComponent<TxtMsgPage>();
            txt.msg = lines;
            return txt;
        }
    }
}
