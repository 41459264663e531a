/*
 * Button for one city action: SetRelation stores the map button and action type and picks the
 * icon, and a click hands the stored type back to that map button's Operate.
 */
using UnityEngine;

public class CityOperate : MonoBehaviour
{
    public UISprite sprite_icon;
    private MapButton mapButton;
    private CityOperateType operateType;
    public CityOperate() { }

    public void SetRelation(MapButton _mapButton, CityOperateType _operateType)
    {
        string spriteName = string.Empty;
        switch (_operateType)
        {
            case CityOperateType.Info:
                spriteName = "Info";
                break;
            case CityOperateType.Upgrade:
                spriteName = "Upgrade";
                break;
            case CityOperateType.Train:
                spriteName = "Training";
                break;
            case CityOperateType.CollectGold:
                spriteName = "Gold";
                break;
            case CityOperateType.CollectIron:
                spriteName = "Iron";
                break;
        }
        sprite_icon.spriteName = spriteName;
        mapButton = _mapButton;
        operateType = _operateType;
    }

    void OnClick()
    {
        // SetRelation must have run first; otherwise mapButton is null.
        mapButton.Operate(operateType);
    }
}
