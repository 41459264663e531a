/*
 * Shows a localized message in the singleton box; each MessageContents value maps to an English
 * text key.
 */
using UnityEngine;

public class MessageBox : MonoSingleton<MessageBox>
{

	public UILabel MsgLabel;

	#region implemented abstract members of MonoSingleton

	public override void Release()
	{
	}

	#endregion

	public void Init(MessageContents messageContents)
	{
        string text = string.Empty;
		switch (messageContents)
		{
			case MessageContents.WaitForOpponent:
				text =  "Wait for opponent";
				break;

			case MessageContents.OpponentDisconnected:
			    text = "Opponent disconnected! Troops are mandatory.";
				break;
		}

        // The key is localized only at display time.
        MsgLabel.text = MonoSingleton<LanguageManager>.inst.GetText(text);
	}
}
