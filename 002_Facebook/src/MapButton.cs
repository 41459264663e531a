/*
 * A city icon on the world map. After gold or iron is collected it warns when the headquarters'
 * storage can no longer hold what the player has.
 */
using UnityEngine;

public class MapButton : MonoBehaviour
{
    public static void CheckStorageAfterCollect(int _gold, int _iron)
    {
        LanguageManager lm = MonoSingleton<LanguageManager>.inst;
        if (_gold > 0 && Player.Instance.Silver > Headquarter.Inst.GetCapacity(Treasure.Gold))
        {
            TxtMsgPage.PopTxtMsg(lm.GetText("StorageFull", lm.GetText("Gold")));
        }
        if (_iron > 0 && Player.Instance.Iron > Headquarter.Inst.GetCapacity(Treasure.Iron))
        {
            TxtMsgPage.PopTxtMsg(lm.GetText("StorageFull", lm.GetText("Iron")));
        }
    }
}
