/*
 * Singleton that holds the current chests and a timer that asks for new ones. Init parses the
 * server JSON and builds a Chest for each listed entry. Each chest gets a sprite chosen by its
 * resources and a position from a fixed list. Init then broadcasts "InitChests" for the view and
 * calls Timing. Timing schedules a GenerateChest request when fewer than three chests exist,
 * counting from the generation time the server sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LantaTo.MiniJSON;

public class ChestManager : MonoSingleton<ChestManager>
{
    public List<Chest> chests;
    [HideInInspector]
    public double generationTime;
    [HideInInspector]
    public int interval;
    /// <summary>
    /// Fifteen fixed positions in the chest layer's local space; Init takes consecutive entries
    /// from a random start.
    /// </summary>
    List<Vector3> localPosition;

    public ChestManager()
    {
        chests = new List<Chest>(3);
        // Seconds between generations: 8 * 60 * 60 = 28800.
        interval = 8 * 60 * 60;

        List<Vector3> positions = new List<Vector3>();
        positions.Add(new Vector3(22, 130, 0));
        positions.Add(new Vector3(-187, -209, 0));
        positions.Add(new Vector3(149, -398, 0));
        positions.Add(new Vector3(575, -270, 0));
        positions.Add(new Vector3(611, 57, 0));
        positions.Add(new Vector3(-372, 412, 0));
        positions.Add(new Vector3(-570, -330, 0));
        positions.Add(new Vector3(-745, -9, 0));
        positions.Add(new Vector3(-407, -398, 0));
        positions.Add(new Vector3(989, 174, 0));
        positions.Add(new Vector3(-848, 378, 0));
        positions.Add(new Vector3(-1013, 180, 0));
        positions.Add(new Vector3(-1014, -164, 0));
        positions.Add(new Vector3(-915, -394, 0));
        positions.Add(new Vector3(932, -426, 0));
        localPosition = positions;
    }

    public void Init(string json)
    {
        Dictionary<string, object> dic = Json.Deserialize(json) as Dictionary<string, object>;
        generationTime = double.Parse(dic["time"].ToString());
        chests = new List<Chest>(3);

        int count = 0;
        // The start slot grows with headquarters level. Level 1 gives 0, and Random.Range(0, 0)
        // returns 0; level 3 gives 6, a start in 0..5. Level 5 and above clamp to 12, a start in
        // 0..11, so three chests use at most slots 11 to 13.
        int clampCount = Mathf.Clamp((Headquarter.Inst.Level - 1) * 3, 0, 12);
        int index = UnityEngine.Random.Range(0, clampCount);

        foreach (var dicChest in (List<object>)dic["chests"])
        {
            Dictionary<string, object> dicChestItem = (Dictionary<string, object>)dicChest;
            Chest chest = new Chest();
            chest.ChestId = dicChestItem["id"].ToString();
            chest.Iron = int.Parse(dicChestItem["iron"].ToString());
            chest.Gold = int.Parse(dicChestItem["gold"].ToString());
            chest.Silver = int.Parse(dicChestItem["silver"].ToString());
            // Later checks win: any silver gives "Gold", otherwise any iron gives "Iron",
            // otherwise any gold gives "Diamond". A chest with all zeros gets no sprite name here.
            if (chest.Gold != 0)
                chest.SpriteName = "Diamond";
            if (chest.Iron != 0)
                chest.SpriteName = "Iron";
            if (chest.Silver != 0)
                chest.SpriteName = "Gold";
            chest.LocalPosition = localPosition[index + count];
            chest.ChestReceived = false;
            chests.Add(chest);
            count++;
        }
        Messenger.Broadcast("InitChests");
        Timing();
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Timing()
    {
        // CancelInvoke clears any GenerateChest still pending, so calling Init again replaces the
        // timer instead of adding a second one.
        CancelInvoke();
        if (chests.Count < 3)
        {
            int elapsed = (int)(Math.Round(ServersTime.Inst.ServerTime) - generationTime);
            // Clamp lifts a negative remainder to 0: with 3600 elapsed the delay is 25200; with
            // 30000 elapsed it is 0 and the request is invoked without waiting.
            int delay = Mathf.Clamp(interval - elapsed, 0, interval - elapsed);
            Invoke("GenerateChest", delay);
        }
    }

    void GenerateChest()
    {
        UserWWWService.inst.RPC("GenerateChest");
    }

    public void CollectChest(string chestId)
    {
        UserWWWService.inst.RPC("CollectChest", new List<string> { chestId });
    }
    public override void Release()
    {
    }
}
