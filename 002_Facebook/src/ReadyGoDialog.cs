/*
 * The "Ready ... Go!" shown over the battlefield when the fight starts: each word for a second
 * (language keys Ready, Go), then it hides. Bringin plays it on the dialog of the battle UI.
 */
using System.Collections;
using UnityEngine;

public class ReadyGoDialog : MonoBehaviour
{
    private const float WORD_TIME = 1f;

    public GameObject panel;
    public UILabel label;

    void Awake()
    {
        panel.SetActive(false);
    }

    public static void Bringin()
    {
        ReadyGoDialog dialog = FindObjectOfType(typeof(ReadyGoDialog)) as ReadyGoDialog;
        if (dialog == null)
        {
            MyDebug.Debug.LogWarning("No ReadyGoDialog in the scene");
            return;
        }
        dialog.StopAllCoroutines();
        dialog.StartCoroutine(dialog.Play());
    }

    IEnumerator Play()
    {
        LanguageManager lm = MonoSingleton<LanguageManager>.inst;
        panel.SetActive(true);
        label.text = lm.GetText("Ready");
        yield return new WaitForSeconds(WORD_TIME);
        label.text = lm.GetText("Go");
        yield return new WaitForSeconds(WORD_TIME);
        panel.SetActive(false);
    }
}
