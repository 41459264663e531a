/*
 * A serialisable snapshot of a PvP participant. It is built either from the local Player singleton
 * or from a JSON string. ToString writes the same keys the string constructor reads, so a snapshot
 * survives a round trip through Photon properties. UnitNumLevel maps unit codes to
 * "quantity,level" text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaTo.Ext;

[Serializable]
public class VirtualPlayer
{
	private string playerName;
	private int level;
	private int headQuarterLevel;
	private Country country;
    private int rankCredit;
    private int totalGames;
    private bool isReady;
    private int randomMap;
	
	private string id = string.Empty;
    public Dictionary<string, string> UnitNumLevel = new Dictionary<string, string>();
	
	private VirtualPlayer() { }
	
	public VirtualPlayer(Player _player)
	{
		// Any Player other than Player.Instance only logs an error. Its fields stay at defaults,
		// and no map is rolled.
		if(_player != Player.Instance)
		{
			MyDebug.Debug.LogError("Create Virtual Player Error!");
			return;
		}
		
		// A null UserId is stored as an empty ID.
		id = _player.UserId == null ? string.Empty : _player.UserId;
		isReady = false;
		playerName = _player.UserAlias;
		level = _player.Level;
		headQuarterLevel = Headquarter.Inst.Level;
		country = _player.Country;
        rankCredit = _player.RankCredit;
        totalGames = _player.TotalGameTimes;
		GenerateRandomMap();
        // Only units with quantity above zero are recorded, and a repeated unit code keeps its
        // first entry. Example: quantity 5 at unit level 3 stores "5,3".
        List<TrainingInfo> infolist = TrainingCamp.Inst.GetAllTrainingInfo();
        foreach (var item in infolist)
        {
            if(item.Quantity > 0)
            {
				int num = item.Quantity;
                int level = UnitLevelManager.Inst.GetUnitLevel(item.UnitCode);
                string v = num + "," + level;
				if(!UnitNumLevel.ContainsKey(item.UnitCode))
					UnitNumLevel.Add(item.UnitCode, v);
            }
        }
	}
	
	public VirtualPlayer(string str)
	{
	    Hashtable obj = MiniJsonExtensions.hashtableFromJson(str);  
        // If parsing yields null, every field keeps its default. Otherwise every key must be
        // present, since a missing one makes ToString fail on null.
        if(obj != null)
		{
			playerName = obj["name"].ToString();
			level = int.Parse(obj["level"].ToString());
            headQuarterLevel = int.Parse(obj["headQuarterLevel"].ToString());
			// Country is read by enum name, matching country.ToString() in ToString.
			country = (Country)Enum.Parse(typeof(Country), obj["country"].ToString());
			id = obj["id"].ToString();
            rankCredit = int.Parse(obj["rankCredit"].ToString());
            totalGames = int.Parse(obj["totalGames"].ToString());
            isReady = bool.Parse(obj["isReady"].ToString());
            randomMap = int.Parse(obj["randomMap"].ToString());
	
            // unitNumLevel arrives as its own JSON string nested inside the outer object, so it is
            // deserialized separately.
            Dictionary<string, object> rawUnit = LantaTo.MiniJSON.Json.Deserialize(obj["unitNumLevel"].ToString()) as Dictionary<string, object>;
            UnitNumLevel.Clear();
            foreach (var item in rawUnit)
			{
				UnitNumLevel.Add(item.Key, item.Value.ToString());
			}
		}
    }
	
	public int RankCredit{
		get{ return rankCredit;}
		set{ rankCredit = value;}
	}
	
	public int TotalGames{
	   get{ return totalGames;}
	}
	
	public int RandomMap {
		get{ return randomMap;}
	}
	
	public string ID
	{
		get{ return id;}
	}
	
	public string PlayerName
	{
		get{ return playerName;}
		set {playerName = value;}
	}
	
	public int Level
	{
		get{ return level;}
		set{level = value;}
	}
	
	public int HeadQuarterLevel
	{
		get{ return headQuarterLevel;}
		set{headQuarterLevel = value;}
	}
	
	public Country Country
	{
		get{ return country;}
		set{country = value;}
	}

    public void setID(string id)
    {
        this.id = id;
    }

    public bool IsReady
    {
        get { return isReady; }
        set { isReady = value; }
    }
	
	public void GenerateRandomMap()
	{
		// The seed is the whole seconds since level load, so calls within the same second give the
		// same map. Example: 12.7 s seeds 12. The result is 0 to 3.
		System.Random random = new System.Random((int)Time.timeSinceLevelLoad);
		randomMap = random.Next(0, 4);
		// Rolling a map also overwrites the map BattleManager will use.
		BattleManager.Inst.RandomMap = randomMap;
	}

	public override string ToString()
	{
        Hashtable hash = new Hashtable();

        hash["name"] = playerName;
        hash["level"] = level.ToString();
		hash["headQuarterLevel"] = headQuarterLevel.ToString();
        hash["country"] = country.ToString();
        hash["id"] = id.ToString();
        hash["rankCredit"] = rankCredit.ToString();
        hash["totalGames"] = totalGames.ToString();
        hash["isReady"] = isReady.ToString();
        hash["randomMap"] = randomMap.ToString();
        // Units are serialised to a JSON string first and stored as one value, which the string
        // constructor decodes at its second step.
        hash["unitNumLevel"] = LantaTo.MiniJSON.Json.Serialize(UnitNumLevel);

        string s = hash.toJson();
        return s;
	}
}
