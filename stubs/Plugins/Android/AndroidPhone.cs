// Stands in for the phone itself (what the player sees of the native side of the GPGS and Qihoo
// plugins): the native dialogs shown, the notifications scheduled, the local accounts from the
// settings file, and the player's answers to the dialogs, sent back as the Java plugin would.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PhoneDialog
{
    public string Kind;       // "alert", "prompt", "invite", "achievements", "leaderboard", "invitations", "pay", "login"
    public string Title;
    public string Message;
    public string[] Buttons;
    public string PromptText;
    public bool Open;         // waiting for the player's answer
    internal Action<int, string> answer;

    public override string ToString()
    {
        return string.Format("[{0}] {1}: {2}{3}{4}", Kind, Title, Message,
            PromptText != null ? " \"" + PromptText + "\"" : "",
            Buttons != null && Buttons.Length > 0 ? " (" + string.Join(" | ", Buttons) + ")" : "");
    }
}

public class PhoneNotification
{
    public string Title;
    public string Subtitle;
    public string TickerText;
    public long SecondsFromNow;
    public DateTime ScheduledAt;
}

public static class AndroidPhone
{
    /// <summary>Native screens shown, oldest first; open ones wait for AnswerAlert/AnswerPrompt.</summary>
    public static readonly List<PhoneDialog> Shown = new List<PhoneDialog>();

    /// <summary>Local notifications scheduled and not cancelled, by id.</summary>
    public static readonly Dictionary<int, PhoneNotification> Notifications = new Dictionary<int, PhoneNotification>();

    /// <summary>
    /// What the Qihoo pay screen answers: unpaid unless a test sets it. Nothing outside the tests
    /// may set it.
    /// </summary>
    public static bool QihooPayAnswersPaid = false;

    /// <summary>Presses button number `button` (0 = first) of the newest open dialog.</summary>
    public static bool AnswerAlert(int button)
    {
        PhoneDialog dialog = NewestOpen(false);
        if (dialog == null || button < 0 || button >= dialog.Buttons.Length)
        {
            return false;
        }
        dialog.Open = false;
        dialog.answer(button, null);
        return true;
    }

    /// <summary>Types `text` into the newest open prompt and confirms it.</summary>
    public static bool AnswerPrompt(string text)
    {
        PhoneDialog dialog = NewestOpen(true);
        if (dialog == null)
        {
            return false;
        }
        dialog.Open = false;
        dialog.PromptText = text;
        dialog.answer(0, text);
        return true;
    }

    private static PhoneDialog NewestOpen(bool prompt)
    {
        for (int i = Shown.Count - 1; i >= 0; i--)
        {
            if (Shown[i].Open && (Shown[i].Kind == "prompt") == prompt)
            {
                return Shown[i];
            }
        }
        return null;
    }

    internal static PhoneDialog Show(string kind, string title, string message, string[] buttons, Action<int, string> answer)
    {
        PhoneDialog dialog = new PhoneDialog();
        dialog.Kind = kind;
        dialog.Title = title;
        dialog.Message = message;
        dialog.Buttons = buttons ?? new string[0];
        dialog.answer = answer;
        dialog.Open = answer != null;
        Shown.Add(dialog);
        Debug.Log("Phone shows " + dialog);
        return dialog;
    }

    /// <summary>
    /// The local account: PHONE_SETTINGS environment variable, else persistentDataPath/phone.json,
    /// {"id":"...","name":"...","friends":[{"id":"...","name":"..."}]}; none gives
    /// "local-player"/"Player" with no friends.
    /// </summary>
    internal static Dictionary<string, object> Settings()
    {
        string path = Environment.GetEnvironmentVariable("PHONE_SETTINGS");
        if (string.IsNullOrEmpty(path))
        {
            path = Application.persistentDataPath + "/phone.json";
        }
        Dictionary<string, object> settings = null;
        if (File.Exists(path))
        {
            settings = MiniJsonCore.Parse(File.ReadAllText(path), false) as Dictionary<string, object>;
        }
        return settings ?? new Dictionary<string, object>();
    }

    internal static string Setting(string key, string fallback)
    {
        Dictionary<string, object> settings = Settings();
        return settings.ContainsKey(key) && settings[key] != null ? settings[key].ToString() : fallback;
    }
}
