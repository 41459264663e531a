/*
 * Scatters wreckage when a fort, a building or a soldier is blown apart. A unit whose blast prefab
 * exists (Resources/Prefab/Fragment/<short code>) throws that prefab's child pieces; any other
 * unit throws PIECE_COUNT plain pieces (Prefab/Fragment/Piece). Pieces fly up and out, fall
 * back, and return to the pool. The loading screen preloads the blast prefabs of the units coming
 * to the battle and pre-creates plain pieces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throws wreckage on a simple falling path and returns it to the object pool. BreakFragment uses a
/// unit's cached blast prefab, whose children fly, or else several plain pieces that each fly
/// whole; both go through the Fly coroutine. The preload and pre-create calls fill the prefab cache
/// and the pool before a battle.
/// </summary>
public class FragmentManager : MonoBehaviour
{
    private const string PATH = "Prefab/Fragment/";
    private const int PIECE_COUNT = 5;
    private const float FLY_TIME = 1.2f;
    private const float GRAVITY = 900f;

    private static FragmentManager _instance;
    public static FragmentManager instance
    {
        get
        {
            // Found in the scene or made on first use; OnDestroy clears it so a later call finds
            // or makes a new one.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(FragmentManager)) as FragmentManager;
                if (_instance == null)
                {
                    _instance = new GameObject("FragmentManager").AddComponent<FragmentManager>();
                }
            }
            return _instance;
        }
    }

    // short code -> blast prefab (null when the unit has none)
    private Dictionary<string, GameObject> blastPrefabs = new Dictionary<string, GameObject>();
    private GameObject piecePrefab;

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    GameObject PiecePrefab
    {
        get
        {
            // A failed load leaves it null, so the load is tried again on the next access.
            if (piecePrefab == null)
            {
                piecePrefab = Resources.Load(PATH + "Piece") as GameObject;
            }
            return piecePrefab;
        }
    }

    public void PreCreateOriginalPiece(int _count)
    {
        if (PiecePrefab == null)
        {
            MyDebug.Debug.LogError(PATH + "Piece not exist");
            return;
        }
        List<GameObject> made = new List<GameObject>();
        // All pieces are taken from the pool before any goes back, so _count separate objects are
        // asked for at once.
        for (int i = 0; i < _count; i++)
        {
            made.Add(ObjectPoolManager.createPooled(PiecePrefab, Vector3.up * 1000f, Quaternion.identity));
        }
        foreach (GameObject go in made)
        {
            ObjectPoolManager.destroyPooled(go);
        }
    }

    public void PreloadUnitBlastResource(string _unitCode)
    {
        GetBlastPrefab(_unitCode);
    }

    GameObject GetBlastPrefab(string _unitCode)
    {
        string shortCode = DataUtil.GetUnitShortCode(_unitCode);
        GameObject prefab;
        // A missing prefab is cached as null too, so each short code reaches Resources.Load only
        // once.
        if (!blastPrefabs.TryGetValue(shortCode, out prefab))
        {
            prefab = Resources.Load(PATH + shortCode) as GameObject;
            blastPrefabs[shortCode] = prefab;
        }
        return prefab;
    }

    public void BreakFragment(string _unitCode, Vector3 _pos, Quaternion _rot)
    {
        GameObject blast = GetBlastPrefab(_unitCode);
        if (blast != null)
        {
            GameObject go = ObjectPoolManager.createPooled(blast, _pos, _rot);
            List<Transform> pieces = new List<Transform>();
            // Only the children move; the pooled root stays at _pos and is returned when the
            // flight ends.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                pieces.Add(go.transform.GetChild(i));
            }
            StartCoroutine(Fly(go, pieces));
        }
        else if (PiecePrefab != null)
        {
            for (int i = 0; i < PIECE_COUNT; i++)
            {
                GameObject go = ObjectPoolManager.createPooled(PiecePrefab, _pos, _rot);
                List<Transform> pieces = new List<Transform>();
                // A plain piece is its own root, so its own transform is the one that flies.
                pieces.Add(go.transform);
                StartCoroutine(Fly(go, pieces));
            }
        }
    }

    IEnumerator Fly(GameObject _root, List<Transform> _pieces)
    {
        int n = _pieces.Count;
        Vector3[] startLocal = new Vector3[n];
        Vector3[] velocity = new Vector3[n];
        for (int i = 0; i < n; i++)
        {
            startLocal[i] = _pieces[i].localPosition;
            // Sideways speed is up to 250 either way and upward speed 250 to 550 units a second.
            velocity[i] = new Vector3(Random.Range(-250f, 250f), Random.Range(250f, 550f), 0f);
        }

        float time = 0f;
        while (time < FLY_TIME)
        {
            float dt = Time.deltaTime;
            time += dt;
            for (int i = 0; i < n; i++)
            {
                if (_pieces[i] == null)
                {
                    continue;
                }
                // E.g. a piece thrown up at 450 stops rising after 450/900 = 0.5 s, about 112
                // units up, and by 1.2 s falls at 630 and lies roughly 108 below its start.
                velocity[i].y -= GRAVITY * dt;
                _pieces[i].position += velocity[i] * dt;
                // Spin in degrees a second equals the sideways speed, so pieces thrown harder
                // sideways turn faster.
                _pieces[i].Rotate(0f, 0f, velocity[i].x * dt);
            }
            yield return null;
        }

        if (_root != null)
        {
            for (int i = 0; i < n; i++)
            {
                // Children get back their starting local place and an unrotated pose so the next
                // pooled copy starts whole; a plain piece is skipped because it is the root.
                if (_pieces[i] != null && _pieces[i] != _root.transform)
                {
                    _pieces[i].localPosition = startLocal[i];
                    _pieces[i].localRotation = Quaternion.identity;
                }
            }
            ObjectPoolManager.destroyPooled(_root);
        }
    }
}
