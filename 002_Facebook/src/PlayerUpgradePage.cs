/*
 * The page announcing that the commander has reached a new level. It shows itself for a few
 * seconds; while it is up, IsActive lets other announcements wait their turn.
 */
using System.Collections;
using UnityEngine;

public class PlayerUpgradePage : MonoBehaviour
{
    private const float SHOW_TIME = 3f;

    public UILabel label_level;

    private static bool isActive = false;
    public static bool IsActive { get { return isActive; } }

    /// <summary>
    /// Shown only where a menu holds the page.
    /// </summary>
    public static void Pop(int _level)
    {
        GameObject popup = Util.FindMenuGameObject("PlayerUpgradePopup");
        if (popup == null)
        {
            return;
        }
        PlayerUpgradePage page = popup.GetComponent<PlayerUpgradePage>();
        page.label_level.text = MonoSingleton<LanguageManager>.inst.GetText("Lv.") + _level;
        // The tween shows the page first, so the closing coroutine runs on an active object.
        page.GetComponent<PageTween>().Play(true);
        isActive = true;
        page.StartCoroutine(page.Close());
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(SHOW_TIME);
        GetComponent<PageTween>().Play(false);
        isActive = false;
    }

    void OnDisable()
    {
        isActive = false;
    }
}
