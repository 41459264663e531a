/*
 * Lays and keeps the land mines of both sides (pooled copies of Prefab/Others/Mine, tagged
 * "Mine"). A mine takes the level of the engineer standing where it is laid. The player may have
 * MAX_PLAYER_MINES at a time. In PvP a mine laid here is sent to the other player, who lays the
 * same mine on his enemy side; reports of mines set off or swept there are played here.
 * Messages: create "isA|id|x|y|z|damage|level", sweep "isA|id", trigger "isA|id|unitName", with
 * isA as seen by the sender.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MineManager
{
    public const int MAX_PLAYER_MINES = 5;
    private const float ENGINEER_RANGE = 100f;

    private static MineManager _inst;
    public static MineManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new MineManager();
            }
            return _inst;
        }
    }

    private List<Mine> mines = new List<Mine>();
    private int nextID = 0;
    private GameObject prefab;

    public void Unregister(Mine _mine)
    {
        mines.Remove(_mine);
    }

    public bool IsPlayerMineFull()
    {
        int count = 0;
        foreach (Mine m in mines)
        {
            if (m != null && m.IsA)
            {
                count++;
            }
        }
        return count >= MAX_PLAYER_MINES;
    }

    public Mine CreateMine(Vector3 _pos, Quaternion _rot, int _damage, bool _isA)
    {
        nextID++;
        int level = EngineerLevelAt(_pos, _isA);
        Mine mine = Lay(_pos, _rot, _damage, _isA, nextID, level);
        if (mine != null && GlobalStateKeeper.Instance.IsPVP())
        {
            string data = (_isA ? 1 : 0) + "|" + nextID + "|" + _pos.x.ToString(CultureInfo.InvariantCulture) + "|" + _pos.y.ToString(CultureInfo.InvariantCulture) + "|" + _pos.z.ToString(CultureInfo.InvariantCulture) + "|" + _damage + "|" + level;
            NetworkManager_F.Instance.SendCreateMine(data);
        }
        return mine;
    }

    public void GetCreateMineMessage(string _data)
    {
        string[] arr = _data.Split('|');
        bool senderIsA = arr[0] == "1";
        int id = int.Parse(arr[1]);
        Vector3 pos = new Vector3(float.Parse(arr[2], CultureInfo.InvariantCulture), float.Parse(arr[3], CultureInfo.InvariantCulture), float.Parse(arr[4], CultureInfo.InvariantCulture));
        Lay(pos, Quaternion.identity, int.Parse(arr[5]), !senderIsA, id, int.Parse(arr[6]));
    }

    public void SynMineSweep(string _data)
    {
        string[] arr = _data.Split('|');
        Mine mine = Find(arr[0] != "1", int.Parse(arr[1]));
        if (mine != null)
        {
            mine.Remove();
        }
    }

    public void SynTriggerMine(string _data)
    {
        string[] arr = _data.Split('|');
        Mine mine = Find(arr[0] != "1", int.Parse(arr[1]));
        if (mine != null)
        {
            mine.Explode();
        }
    }

    Mine Find(bool _isA, int _id)
    {
        foreach (Mine m in mines)
        {
            if (m != null && m.IsA == _isA && m.UniqueID == _id)
            {
                return m;
            }
        }
        return null;
    }

    Mine Lay(Vector3 _pos, Quaternion _rot, int _damage, bool _isA, int _id, int _level)
    {
        if (prefab == null)
        {
            prefab = Resources.Load("Prefab/Others/Mine") as GameObject;
            if (prefab == null)
            {
                MyDebug.Debug.LogError("Prefab/Others/Mine not exist");
                return null;
            }
        }
        mines.RemoveAll(m => m == null);
        GameObject go = ObjectPoolManager.createPooled(prefab, _pos, _rot);
        Mine mine = go.GetComponent<Mine>();
        mine.Init(_isA, _id, _damage, _level);
        mines.Add(mine);
        return mine;
    }

    int EngineerLevelAt(Vector3 _pos, bool _isA)
    {
        List<BasicUnit> own = _isA ? UnitManager2D.Instance.UnitListA : UnitManager2D.Instance.UnitListB;
        foreach (BasicUnit unit in own)
        {
            if (unit is ENGINEERING)
            {
                Vector3 d = unit.transform.position - _pos;
                d.z = 0f;
                if (d.sqrMagnitude <= ENGINEER_RANGE * ENGINEER_RANGE)
                {
                    return unit.Level;
                }
            }
        }
        return 1;
    }
}
