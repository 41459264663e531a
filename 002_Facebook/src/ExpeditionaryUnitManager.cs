/*
 * Lazily created singleton holding the army for one battle: for each unit code, the starting
 * count, the count still deployable, the count marked used and the level to spawn at. Conscription
 * fills these from the tutorial's fixed roster or from the training camp, and snapshots the
 * starting counts. Build-bar items then spend stock through DecreaseCanUseUnitNum and
 * IncreaseUsedUnit. Entries are never removed, so a unit stays listed at zero, and lookups of
 * unknown codes return 0, or level 1.
 */
using System.Collections;
using System.Collections.Generic;

public class ExpeditionaryUnitManager
{
    private Dictionary<string, int> initUnitNumDic = new Dictionary<string, int>();
    private Dictionary<string, int> canUseUnitNumDic = new Dictionary<string, int>();
    private Dictionary<string, int> unitLevelDic = new Dictionary<string, int>();
    private Dictionary<string, int> usedUnitNumDic = new Dictionary<string, int>();
    private ExpeditionaryUnitManager()
    {
        // The first access to Inst therefore loads the roster from whatever tutorial or
        // training-camp state is current at that moment.
        Conscription();
    }

    private static ExpeditionaryUnitManager _inst = null;

    public Dictionary<string, int> CanUseUnitNumDic
    {
        get { return canUseUnitNumDic; }
    }

    public Dictionary<string, int> InitUnitNumDic
    {
        get { return initUnitNumDic; }
    }

    public static ExpeditionaryUnitManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ExpeditionaryUnitManager();
            }
            return _inst;
        }
    }

    public void Conscription()
    {
        // All four tables are cleared first, so calling Conscription again replaces the roster
        // rather than adding to it.
        canUseUnitNumDic.Clear();
        usedUnitNumDic.Clear();
        initUnitNumDic.Clear();
        unitLevelDic.Clear();
        if (TutorialMgr.Inst.IsWork)
        {
            // The tutorial roster is 5 E1 at level 2 and 1 F1 at level 1, each code prefixed with
            // the player's unit head code.
            string h = Player.Instance.UnitHeadCode;
            canUseUnitNumDic[h + "E1"] = 5;
            canUseUnitNumDic[h + "F1"] = 1;
            unitLevelDic[h + "E1"] = 2;
            unitLevelDic[h + "F1"] = 1;
        }
        else
        {
            bool isLimit = false;
            if (isLimit)
            {
                string jsonStr = Util.GetRecourceText("LimitUnitNum");
                Hashtable rootTable = MiniJsonExtensions.hashtableFromJson(jsonStr);
                foreach (DictionaryEntry key in rootTable)
                {
                    string unitCode = key.Key.ToString();
                    int uLevel = 1;
                    string[] value = key.Value.ToString().Split(',');
                    string cntStr = value[0];
                    uLevel = int.Parse(value[1]);
                    int cnt = int.Parse(cntStr);
                    if (cnt <= 0)
                    {
                        continue;
                    }
                    canUseUnitNumDic[unitCode] = cnt;
                    unitLevelDic[unitCode] = uLevel;
                }
            }
            else
            {
                List<TrainingInfo> trainingInfoList = TrainingCamp.Inst.GetAllTrainingInfo();
                MyDebug.Debug.Log("==============Conscription=============");
                foreach (TrainingInfo info in trainingInfoList)
                {
                    // Units with no trained quantity are left out, so they get no build-bar slot.
                    if (info.Quantity > 0)
                    {
                        canUseUnitNumDic[info.UnitCode] = info.Quantity;
                        unitLevelDic[info.UnitCode] = UnitLevelManager.Inst.GetUnitLevel(info.UnitCode);
                        MyDebug.Debug.Log(info.UnitCode + "  num :" + info.Quantity);
                    }
                }
            }
        }
        // Starting counts copy the deployable counts once the roster is final, so later spending
        // leaves them untouched.
        foreach (KeyValuePair<string, int> pair in canUseUnitNumDic)
        {
            initUnitNumDic[pair.Key] = pair.Value;
        }
    }
    public void IncreaseUsedUnit(string _unitCode)
    {
        int num = GetUsedUnitNum(_unitCode);
        SetUsedUnitNum(_unitCode, num + 1);
    }

    private int GetUsedUnitNum(string _unitCode)
    {
        int val = 0;
        if (!usedUnitNumDic.TryGetValue(_unitCode, out val))
        {
            val = 0;
        }
        return val;
    }

    private void SetUsedUnitNum(string _unitCode, int _num)
    {
        usedUnitNumDic[_unitCode] = _num;
        // Every change broadcasts UseUnit with the code, which BuildItem uses to refresh its count
        // label.
        Messenger<string>.Broadcast("UseUnit", _unitCode);
    }

    public int GetAliveUnitNum(string _unitCode)
    {
        int val = 0;
        int initNum = GetInitUnitNum(_unitCode);
        int usedNum = GetUsedUnitNum(_unitCode);
        // Example: 5 at start and 2 used gives 3; 6 used would give -1, which is clamped to 0.
        val = initNum - usedNum;
        if (val < 0)
        {
            val = 0;
        }
        return val;
    }

    public int GetInitUnitNum(string _unitCode)
    {
        int val = 0;
        if (!initUnitNumDic.TryGetValue(_unitCode, out val))
        {
            val = 0;
        }
        return val;
    }

    public bool DecreaseCanUseUnitNum(string _unitCode)
    {
        int num = GetCanUseUnitNum(_unitCode);
        // Stock never goes below 0: at 0 nothing changes and false is returned.
        if (num < 1)
        {
            return false;
        }
        SetCanUseUnitNum(_unitCode, num - 1);
        return true;
    }

    public int GetCanUseUnitNum(string _unitCode)
    {
        int val = 0;
        if (!canUseUnitNumDic.TryGetValue(_unitCode, out val))
        {
            val = 0;
        }
        return val;
    }

    private void SetCanUseUnitNum(string _unitCode, int _num)
    {
        canUseUnitNumDic[_unitCode] = _num;
    }

    public List<string> GetCanUseUnitList()
    {
        List<string> _list = new List<string>();
        foreach (KeyValuePair<string, int> keyValuePair in canUseUnitNumDic)
        {
            // Keys include units whose count has dropped to 0, since entries are only ever
            // overwritten.
            _list.Add(keyValuePair.Key);
        }
        return _list;
    }

    public int GetCurUnitLevel(string _unitCode)
    {
        int val = 0;
        unitLevelDic.TryGetValue(_unitCode, out val);
        // A missing entry and a stored 0 both yield level 1.
        if (val == 0)
        {
            val = 1;
        }
        return val;
    }
}
