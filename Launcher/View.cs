// What a player sees and does: `screen` lists the active UI, `click` and `type` act on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EZData;
using UnityEngine;

namespace Launcher
{
    public static class View
    {
        /// <summary>
        /// Builds a text snapshot of the screen: lines for labels, sprites, data values, playing
        /// audio, OnGUI buttons, open phone dialogs, notifications and the last log lines, in that
        /// order. Labels and sprites with empty text or names are left out.
        /// </summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + Application.loadedLevelName + "  time: " + Time.time.ToString("0.0"));
            foreach (UILabel label in Active<UILabel>())
            {
                if (!string.IsNullOrEmpty(label.text)) sb.AppendLine("label " + PathOf(label.transform) + ": " + label.text);
            }
            foreach (UISprite sprite in Active<UISprite>())
            {
                if (!string.IsNullOrEmpty(sprite.spriteName)) sb.AppendLine("sprite " + PathOf(sprite.transform) + ": " + sprite.spriteName);
            }
            foreach (NguiRootContext root in Active<NguiRootContext>())
            {
                if (root.context == null) continue;
                foreach (var pair in root.context.ListValues())
                {
                    sb.AppendLine("data " + root.name + "." + pair.Key + " = " + pair.Value);
                }
            }
            // Audio is found directly, not through Active, so a playing source under a popup that
            // is scaled to zero still shows.
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
            {
                if (source.isPlaying) sb.AppendLine("audio " + PathOf(source.transform) + ": " + source.clip.name);
            }
            foreach (string line in GUIRecorder.Lines) sb.AppendLine("gui " + line);
            foreach (PhoneDialog dialog in AndroidPhone.Shown.Where(d => d.Open)) sb.AppendLine("phone " + dialog);
            foreach (var note in AndroidPhone.Notifications) sb.AppendLine("notification " + note.Key + ": " + note.Value.Title + " in " + note.Value.SecondsFromNow + " s");
            // The last eight log lines are kept: with 20 entries, 12 are skipped; with 5, none
            // are.
            foreach (string line in EngineHost.Log.Skip(Math.Max(0, EngineHost.Log.Count - 8))) sb.AppendLine("log " + line);
            return sb.ToString().TrimEnd();
        }

        /// `click PATH` (NGUI's click), `click Context.Path.Method` (an NData command of an active
        /// root context), `click "Label"` (an OnGUI button, else a button of the phone's open dialog).
        public static string Click(string target)
        {
            // The text is everything after the opening quote. An open phone dialog with that
            // button is answered first, the latest one found; only when none matches is an OnGUI
            // button pressed, and only that press is followed by EngineHost.Step.
            if (target.StartsWith("\""))
            {
                string text = target.Substring(1);
                var dialog = AndroidPhone.Shown.LastOrDefault(d => d.Open && d.Buttons != null && d.Buttons.Contains(text));
                if (dialog != null)
                {
                    AndroidPhone.AnswerAlert(Array.IndexOf(dialog.Buttons, text));
                    return "answered " + text;
                }
                if (!GUIRecorder.PressButton(text)) return "no button " + text;
                EngineHost.Step();
                return "pressed " + text;
            }
            // An object path is tried before the command form, so a name containing a dot that
            // GameObject.Find resolves is clicked, not run.
            GameObject go = GameObject.Find(target);
            if (go != null)
            {
                return UICamera.Click(go) ? "clicked " + PathOf(go.transform) : "not clickable: " + target;
            }
            // The target is split at its first dot: "Shop.Items.Buy" looks for root "Shop" and
            // command "Items.Buy". The first active root with that name that has the command runs
            // it, with no arguments.
            int dot = target.IndexOf('.');
            if (dot > 0)
            {
                foreach (NguiRootContext root in Active<NguiRootContext>())
                {
                    if (root.name != target.Substring(0, dot) || root.context == null) continue;
                    Delegate command = root.context.FindCommand(target.Substring(dot + 1));
                    if (command != null)
                    {
                        command.DynamicInvoke();
                        return "ran " + target;
                    }
                }
            }
            return "nothing at " + target;
        }

        /// Types into the phone's open prompt (PATH "prompt") or into a UIInput's label.
        public static string Type(string path, string text)
        {
            if (path == "prompt") return AndroidPhone.AnswerPrompt(text) ? "typed " + text : "no prompt";
            GameObject go = GameObject.Find(path);
            // The first UILabel on the object or in its children receives the text.
            UILabel label = go != null ? go.GetComponentInChildren<UILabel>() : null;
            int dot = path.IndexOf('.');
            // NData binding is tried only when no label was found and the path has a dot. Only
            // string properties qualify, so a root whose property has another type is passed over
            // for the next root.
            if (label == null && dot > 0)
            {
                // A text field bound to an NData property (Root.Path).
                foreach (NguiRootContext root in Active<NguiRootContext>())
                {
                    Property property = root.name == path.Substring(0, dot) && root.context != null ? root.context.FindProperty(path.Substring(dot + 1)) : null;
                    var field = property as Property<string>;
                    if (field == null) continue;
                    field.SetValue(text);
                    return "typed " + text;
                }
            }
            if (label == null) return "nothing at " + path;
            label.text = text;
            return "typed " + text;
        }

        static IEnumerable<T> Active<T>() where T : Component
        {
            // Each component is kept only if it and all of its ancestors have a nonzero x scale.
            // The list is ordered by path, so Show's output keeps the same order between calls.
            return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(c => Shown(c.transform)).OrderBy(c => PathOf(c.transform));
        }

        /// A closed popup is scaled to nothing.
        static bool Shown(Transform t)
        {
            // The recursion ends above the root, where t is null. Only the x scale is tested, so a
            // popup tweened to zero hides its whole subtree.
            return t == null || (t.localScale.x != 0f && Shown(t.parent));
        }

        public static string PathOf(Transform t)
        {
            // The path joins names from the root with "/", e.g. "UI Root/Shop/Buy", which is the
            // form Click and Type hand to GameObject.Find.
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
