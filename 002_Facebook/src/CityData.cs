/*
 * Serializable per-city record that round-trips through a string dictionary. ToDictionary writes
 * every field as text, with booleans as "1" or "0", and Init reads the same keys back.
 */
using System;
using LantaTo.MiniJSON;
using System.Collections.Generic;

[Serializable]
public class CityData
{
    public string id;
    public int lv;
    public bool active;
    public bool cap;
    public double capT;
    public int capSum;
    public bool isOpen;
    public double gainT;

    public CityData()
    {
    }

    /// <summary>
    /// Starts a city at level 0, with every flag false and every time and sum zero.
    /// </summary>
    public CityData(string id)
    {
        this.id = id;
        this.lv = 0;
        this.active = false;
        this.cap = false;
        this.capT = 0;
        this.capSum = 0;
        this.isOpen = false;
        this.gainT = 0;
    }

    public Dictionary<string, string> ToDictionary()
    {
        return new Dictionary<string, string>
        {
            { "id", this.id },
            { "lv", this.lv.ToString() },
            { "active", this.active ? "1" : "0" },
            { "cap", this.cap ? "1" : "0" },
            { "capT", this.capT.ToString() },
            { "capSum", this.capSum.ToString() },
            { "isOpen", this.isOpen ? "1" : "0" },
            { "gainT", this.gainT.ToString() },
        };
    }

    /// <summary>
    /// Every key must be present, or the lookup throws; a flag reads true only for the exact text
    /// "1".
    /// </summary>
    public void Init(Dictionary<string, object> dic)
    {
        this.id = dic["id"].ToString();
        this.lv = int.Parse(dic["lv"].ToString());
        this.active = dic["active"].ToString() == "1" ? true : false;
        this.cap = dic["cap"].ToString() == "1" ? true : false;
        // capT and gainT are formatted and parsed with the current culture on both sides.
        this.capT = double.Parse(dic["capT"].ToString());
        this.capSum = int.Parse(dic["capSum"].ToString());
        this.isOpen = dic["isOpen"].ToString() == "1" ? true : false;
        this.gainT = double.Parse(dic["gainT"].ToString());
    }
}
