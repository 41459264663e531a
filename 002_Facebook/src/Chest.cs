/*
 * Bindable model for one reward chest. Position, sprite name and the received flag are EZData
 * properties a view can bind to, while the id and the three resource amounts are plain values that
 * ChestManager.Init sets. OnChestClicked does the collection: it shows one message per non-zero
 * resource, marks the chest received, credits the player and asks ChestManager to report the
 * collection to the server.
 */
using EZData;
using UnityEngine;

public class Chest : Context
{
    public Property<Vector3> LocalPositionProperty { get { return _privateLocalPositionProperty; } }
    private readonly Property<Vector3> _privateLocalPositionProperty = new Property<Vector3>();

    public Vector3 LocalPosition
    {
        get { return LocalPositionProperty.GetValue(); }
        set { LocalPositionProperty.SetValue(value); }
    }

    public Property<Vector3> PositionProperty { get { return _privatePositionProperty; } }
    private readonly Property<Vector3> _privatePositionProperty = new Property<Vector3>();

    public Vector3 Position
    {
        get { return PositionProperty.GetValue(); }
        set { PositionProperty.SetValue(value); }
    }

    public string ChestId { get; set; }

    public int Gold { get; set; }

    public int Silver { get; set; }

    public int Iron { get; set; }


    public Property<string> SpriteNameProperty { get { return _privateSpriteNameProperty; } }
    private readonly Property<string> _privateSpriteNameProperty = new Property<string>();

    public string SpriteName
    {
        get { return SpriteNameProperty.GetValue(); }
        set { SpriteNameProperty.SetValue(value); }
    }
   

    public Property<bool> ChestReceivedProperty { get { return _privateChestReceivedProperty; } }
    private readonly Property<bool> _privateChestReceivedProperty = new Property<bool>();

    public bool ChestReceived
    {
        get { return ChestReceivedProperty.GetValue(); }
        set { ChestReceivedProperty.SetValue(value); }
    }

    public void OnChestClicked()
    {
        // A received chest ignores further clicks; the flag is set further down, before the
        // rewards are handed out.
        if (ChestReceived) return;

        UnitsAudioHelper.PlayeUIClip("CollectChest");

        // Keys line up with the amounts by index: Gold uses the diamond text, Silver the gold text
        // and Iron the iron text.
        string[] chestKeys = new string[] { "CollectDiamondChest", "CollectGoldChest", "CollectIronChest" };

        int[] notices = new int[] { Gold, Silver, Iron };

        for (var i = 0; i < notices.Length; i++)
        {
            if (notices[i] > 0)
            {
                string text = LanguageManager.inst.GetText(chestKeys[i], notices[i]);
                TxtMsgPage.PopTxtMsg(text, DataUtil.Hash("color", DataUtil.ExpAddTxtColor));
            }
        }

        ChestReceived = true;

        Messenger<Vector3, int, int, int>.Broadcast("PopGoldAndIron", Position, Gold, Silver, Iron);
        
        Player.Instance.Gold += Gold;
        Player.Instance.Silver += Silver;
        Player.Instance.Iron += Iron;

        MapButton.CheckStorageAfterCollect(Silver, Iron);

        // Only the chest id is sent; the amounts were already credited locally above.
        ChestManager.inst.CollectChest(ChestId);
    }
}
