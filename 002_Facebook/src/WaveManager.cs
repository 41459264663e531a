/*
 * Loads enemy wave configuration from the "WaveData" XML resource into two dictionaries and
 * answers lookups by mission, level and wave. A lazily created singleton parses the XML in its
 * constructor, and ReloadConfigData reparses only once that instance exists. Queries first fold
 * the mission id into a group id, then build "id@level@wave" or "id@level" keys. Missing entries
 * yield an empty WaveData or a max wave of 0, with a warning.
 */
using System.Collections.Generic;
using System.Xml;

public class WaveManager
{
    private WaveManager()
    {
        LoadXmlData();
    }

    private static WaveManager _inst = null;
    public static WaveManager Inst
    {
        get
        {
            if (_inst == null)
            {
           
                _inst = new WaveManager();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Does nothing before the first Inst access, since the constructor loads the data at that
    /// point anyway.
    /// </summary>
    public static void ReloadConfigData()
    {
        if (_inst != null)
        {
            _inst.LoadXmlData();
        }
    }

    /// <summary>
    /// Keyed by the XML mission id, then "@", then the wave id.
    /// </summary>
    Dictionary<string, WaveData> dataDic = new Dictionary<string, WaveData>();
    /// <summary>
    /// Keyed by the XML mission id; the value is the largest wave id found under that mission.
    /// </summary>
    Dictionary<string, int> missionMaxWave = new Dictionary<string, int>();

    public WaveData GetWaveData(string _missionID, int _missionLevel, int _wave)
    {
        _missionID = ConvertMissionID(_missionID);
        WaveData ret = null;
        // Example: mission "g4", level 2, wave 3 gives "gEven@2@3". That matches only an XML
        // mission id of "gEven@2" holding a wave with id 3.
        string dataKey = _missionID + "@" + _missionLevel + "@" + _wave;
        if(!dataDic.TryGetValue(dataKey, out ret))
        {
            MyDebug.Debug.LogWarning("mission:" + _missionID +
                " level:" + _missionLevel + " wave:" + _wave + " did not config");
            // An unconfigured wave returns a fresh empty WaveData, never null.
            ret = new WaveData();
        }

        return ret;
    }

    public int GetMaxWave(string _missionID, int _missionLevel)
    {
        _missionID = ConvertMissionID(_missionID);
        // Uses the same prefix as the wave keys, so it matches the XML mission id directly, e.g.
        // "gOdd@1".
        string dataKey = _missionID + "@" + _missionLevel;
        int ret = 0;
        if(!missionMaxWave.TryGetValue(dataKey, out ret))
        {
            MyDebug.Debug.LogWarning("mission:" + _missionID +
                " level:" + _missionLevel + " did not config");
            ret = 0;
        }

        return ret;
    }

    /// <summary>
    /// 获得一局中所要出现的敌方所有部队。返回<不带国家前缀的编号，个数>。
    /// 外部使用的话，个数必须乘以二。
    /// 我方那边有用存档的另外方法可得到。
    /// </summary>
    public Dictionary<string, int> GetUnitsWillAppear(string _missionID, int _missionLevel)
    {
        Dictionary<string, int> ret = new Dictionary<string, int>();
        int maxWave = GetMaxWave(_missionID, _missionLevel);
        // Waves run from 1 to maxWave; a gap in the configured wave ids just adds an empty list.
        for(int i = 1; i <= maxWave; ++i)
        {
            WaveData wd = GetWaveData(_missionID, _missionLevel, i);
            foreach(WaveNode it in wd.waveNodeList)
            {
                // Counts every occurrence across all waves, keyed by short code without the
                // country prefix.
                if(!ret.ContainsKey(it.unitShortCode))
                {
                    ret[it.unitShortCode] = 1;
                }
                else
                {
                    ret[it.unitShortCode]++;
                }
            }
        }

        return ret;
    }

    private string ConvertMissionID(string _missionID)
    {
        string ret = _missionID;
        // 假设从level_gxx, level_ixx, level_bxx开始的关卡id中，xx均小于10。
        switch(_missionID[0])
        {
	    case 'g':
            int num = int.Parse(_missionID.Substring(1));
            if (num % 2 == 0)
            {
                ret = "gEven";
            }
            else
            {
                ret = "gOdd";
            }
            break;

        case 'i':
            ret = "i";
            break;

        case 'b':
            ret = "b";
            break;

        default:
            ret = "gOdd";
            break;
        }

        return ret;
    }

    private void LoadXmlData()
    {
        // Clearing first lets a reload drop entries that are no longer in the XML.
        dataDic.Clear();
        missionMaxWave.Clear();
	    string xmlStr = Util.GetRecourceText("WaveData");
	    XmlDocument doc = new XmlDocument();
	    // With no resolver, external entities and DTDs are not fetched during parsing.
	    doc.XmlResolver = null;
	    doc.LoadXml(xmlStr);
	    // The first child node is taken as the root. Its children are missions, each mission's
	    // children are waves, and each wave's children are units.
	    XmlNode missionDataNode = doc.ChildNodes[0];
	    foreach(XmlNode it in missionDataNode.ChildNodes)
	    {
            string missionID = it.Attributes["id"].Value;
		    int maxWave = 0;
		    foreach(XmlNode it2 in it.ChildNodes)
		    {
			    WaveData tempData = new WaveData();
			    // The id, time, code and level attributes are required: a missing one throws
			    // NullReferenceException, and a non-number throws in Parse.
			    int waveID = int.Parse(it2.Attributes["id"].Value);
                int waveTime = int.Parse(it2.Attributes["time"].Value);
			    string dataKey = missionID + "@" + waveID;
                tempData.waveTime = waveTime;
                foreach(XmlNode it3 in it2.ChildNodes)
                {
                    string code = it3.Attributes["code"].Value;
                    int level = int.Parse(it3.Attributes["level"].Value);
                    WaveNode newNode = new WaveNode();
                    newNode.unitLevel = level;
                    newNode.unitShortCode = code;
                    tempData.waveNodeList.Add(newNode);
                }
			    // A repeated wave id under the same mission overwrites the earlier wave.
			    dataDic[dataKey] = tempData;
			
			    if(waveID > maxWave)
			    {
				    maxWave = waveID;
			    }
		    }
		    // A mission with no wave children records a max of 0.
		    missionMaxWave[missionID] = maxWave;
	    }
    }
}
