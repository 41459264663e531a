/*
 * Builds the terrain of the generated battlefields (SingleMission and NetMission scenes) from the
 * block templates of table TerrainData, laid side by side and centred on x = 0. A story mission
 * gets as many randomly chosen blocks as its level row says, with the enemy units of those blocks
 * at the row's unit level; the terrain is kept for the mission until its result is in
 * (DeleteTerrainInfo), so a retry meets the same field. PvP uses every block once, without
 * units. The enemy units are placed once the battle scene has loaded, holding their ground (the
 * AI does not order them); the blocks are dropped when the battle ends. Lives across scenes.
 * <root><levels><level level="1" blocks="2" unitLevel="1"/></levels>
 *       <blocks><block id="1" width="1200"><soldier x="300" y="-100"/><armor x="600" y="-150"/>
 *       <unit x="800" y="-50" code="E1"/></block></blocks></root>
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class TerrainManager : MonoSingleton<TerrainManager>
{
    private class BlockTemplate
    {
        public float width;
        public List<Vector3> soldiers = new List<Vector3>();
        public List<Vector3> armors = new List<Vector3>();
        public List<KeyValuePair<Vector3, string>> units = new List<KeyValuePair<Vector3, string>>();
    }

    private class LevelRow
    {
        public int level;
        public int blocks;
        public int unitLevel;
    }

    private class TerrainInfo
    {
        public BlockBean[] blocks;
        public List<int> levels;
        public float halfWidth;
    }

    public BlockBean[] blockBeans = new BlockBean[0];
    public List<int> levelList = new List<int>();

    private float halfWidth;
    private bool unitsPlaced = true;
    private List<BlockTemplate> templates;
    private List<LevelRow> rows;
    // mission id -> its terrain until the mission's result is in
    private Dictionary<string, TerrainInfo> missionTerrains = new Dictionary<string, TerrainInfo>();

    public float LeftBoundary { get { return -halfWidth; } }
    public float RightBoundary { get { return halfWidth; } }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Messenger.AddListener("LoadingCompleted", OnLoadingCompleted);
        Messenger.AddListener("GameEndEvent", OnGameEnd);
    }

    public override void Release()
    {
        Messenger.RemoveListener("LoadingCompleted", OnLoadingCompleted);
        Messenger.RemoveListener("GameEndEvent", OnGameEnd);
        missionTerrains.Clear();
    }

    public void Init(int _missionLevel)
    {
        LoadTable();
        string missionId = CityManager.inst.currentMissionId;
        TerrainInfo info;
        if (!missionTerrains.TryGetValue(missionId, out info))
        {
            LevelRow row = rows[0];
            foreach (LevelRow r in rows)
            {
                if (r.level <= _missionLevel && r.level >= row.level)
                {
                    row = r;
                }
            }
            List<BlockTemplate> chosen = new List<BlockTemplate>();
            for (int i = 0; i < row.blocks; i++)
            {
                chosen.Add(templates[Random.Range(0, templates.Count)]);
            }
            info = Build(chosen, row.unitLevel, true);
            missionTerrains[missionId] = info;
        }
        Use(info, true);
    }

    public void InitPvp()
    {
        LoadTable();
        Use(Build(templates, 0, false), false);
    }

    public void DeleteTerrainInfo(string _missionId)
    {
        missionTerrains.Remove(_missionId);
    }

    void Use(TerrainInfo _info, bool _withUnits)
    {
        blockBeans = _info.blocks;
        levelList = _info.levels;
        halfWidth = _info.halfWidth;
        unitsPlaced = !_withUnits;
    }

    TerrainInfo Build(List<BlockTemplate> _blocks, int _unitLevel, bool _withUnits)
    {
        float width = 0f;
        foreach (BlockTemplate t in _blocks)
        {
            width += t.width;
        }
        TerrainInfo info = new TerrainInfo();
        info.halfWidth = width * 0.5f;
        info.blocks = new BlockBean[_blocks.Count];
        info.levels = new List<int>();
        float x = -info.halfWidth;
        for (int i = 0; i < _blocks.Count; i++)
        {
            BlockTemplate t = _blocks[i];
            BlockBean bean = new BlockBean();
            bean.startPosition = new Vector3(x, 0f, 0f);
            Vector3 offset = bean.startPosition;
            foreach (Vector3 p in t.soldiers)
            {
                bean.soilderPositions.Add(p + offset);
            }
            foreach (Vector3 p in t.armors)
            {
                bean.armorPositions.Add(p + offset);
            }
            if (_withUnits)
            {
                foreach (KeyValuePair<Vector3, string> kv in t.units)
                {
                    bean.posUnitDic[kv.Key + offset] = kv.Value;
                    info.levels.Add(_unitLevel);
                }
            }
            info.blocks[i] = bean;
            x += t.width;
        }
        return info;
    }

    /// <summary>The finished battle's blocks are dropped so a battle without terrain sees none.</summary>
    void OnGameEnd()
    {
        blockBeans = new BlockBean[0];
        levelList = new List<int>();
        unitsPlaced = true;
    }

    void OnLoadingCompleted()
    {
        if (unitsPlaced || OppositeCommander2D.Instance == null)
        {
            return;
        }
        unitsPlaced = true;
        string head = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.OppositeCountry);
        int index = 0;
        foreach (BlockBean bean in blockBeans)
        {
            foreach (KeyValuePair<Vector3, string> kv in bean.posUnitDic)
            {
                // They hold their ground: the AI's orders are for the waves.
                foreach (BasicUnit unit in OppositeCommander2D.Instance.CreateArmyAtPoint(head + kv.Value, DataUtil.GetVisableZ(kv.Key), levelList[index]))
                {
                    unit.ManualSetted = true;
                }
                index++;
            }
        }
    }

    void LoadTable()
    {
        if (templates != null)
        {
            return;
        }
        templates = new List<BlockTemplate>();
        rows = new List<LevelRow>();
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Util.GetRecourceText("TerrainData"));
        XmlNode root = doc.ChildNodes[0];
        foreach (XmlNode node in root.ChildNodes[0].ChildNodes)
        {
            LevelRow row = new LevelRow();
            row.level = int.Parse(node.Attributes["level"].Value);
            row.blocks = int.Parse(node.Attributes["blocks"].Value);
            row.unitLevel = int.Parse(node.Attributes["unitLevel"].Value);
            rows.Add(row);
        }
        foreach (XmlNode node in root.ChildNodes[1].ChildNodes)
        {
            BlockTemplate t = new BlockTemplate();
            t.width = float.Parse(node.Attributes["width"].Value);
            foreach (XmlNode child in node.ChildNodes)
            {
                Vector3 p = new Vector3(float.Parse(child.Attributes["x"].Value), float.Parse(child.Attributes["y"].Value), 0f);
                switch (child.Name)
                {
                    case "soldier":
                        t.soldiers.Add(p);
                        break;
                    case "armor":
                        t.armors.Add(p);
                        break;
                    case "unit":
                        t.units.Add(new KeyValuePair<Vector3, string>(p, child.Attributes["code"].Value));
                        break;
                }
            }
            templates.Add(t);
        }
    }
}
