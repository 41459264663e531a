/*
 * The button on a map city that starts its mission. It remembers the city as the current mission
 * and the map view to come back to, prepares a local battle and loads the battle scenes. While the
 * load is under way the map's back button is ignored.
 */
using UnityEngine;

public class ScoutButton : MonoBehaviour
{
    public static bool isGoLoading = false;

    /// <summary>
    /// The city's id, which is also the name of its icon under the map's MapIcons.
    /// </summary>
    public string cityId;

    void OnClick()
    {
        if (isGoLoading)
        {
            return;
        }
        isGoLoading = true;
        CityManager.inst.currentMissionId = cityId;
        if (MapController.Exist)
        {
            Transform cityTrans = MapController.Inst.FindCityTrans(cityId);
            if (cityTrans != null)
            {
                MapController.Inst.MoveToFocus(cityTrans, 0.5f);
                MapController.ScoutFocusName = cityId;
            }
        }
        Messenger.Broadcast("ScoutMission");
        BattleManager.Inst.PrepareLocalBattle();
        LoadingUtil._inst.LoadScene(LoadingUtil.FIGHT_UI_SCENE);
    }

    void OnDestroy()
    {
        isGoLoading = false;
    }
}
