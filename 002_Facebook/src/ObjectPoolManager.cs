/*
 * Pools short-lived objects made from prefabs (bullets, explosions, smoke, markers, pop-ups).
 * createPooled hands out an inactive copy of the prefab when one is parked, else a new copy;
 * destroyPooled parks a pooled copy again (inactive, under the given parent or at the root), and
 * destroys objects that never came from a pool. Copies destroyed with their scene are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolManager
{
    // prefab -> parked copies
    private static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    // copy -> its prefab
    private static Dictionary<GameObject, GameObject> owners = new Dictionary<GameObject, GameObject>();

    public static GameObject createPooled(GameObject _prefab)
    {
        return createPooled(_prefab, _prefab.transform.position, _prefab.transform.rotation);
    }

    public static GameObject createPooled(GameObject _prefab, Vector3 _pos, Quaternion _rot)
    {
        Stack<GameObject> stack;
        if (!pools.TryGetValue(_prefab, out stack))
        {
            stack = new Stack<GameObject>();
            pools[_prefab] = stack;
        }

        while (stack.Count > 0)
        {
            GameObject parked = stack.Pop();
            if (parked == null)
            {
                owners.Remove(parked);
                continue;
            }
            parked.transform.position = _pos;
            parked.transform.rotation = _rot;
            parked.SetActive(true);
            return parked;
        }

        GameObject copy = (GameObject)Object.Instantiate(_prefab, _pos, _rot);
        owners[copy] = _prefab;
        return copy;
    }

    public static void destroyPooled(GameObject _obj, Transform _parkParent = null)
    {
        if (_obj == null)
        {
            return;
        }

        GameObject prefab;
        if (!owners.TryGetValue(_obj, out prefab))
        {
            Object.Destroy(_obj);
            return;
        }

        _obj.transform.parent = _parkParent;
        _obj.SetActive(false);
        Stack<GameObject> stack = pools[prefab];
        if (!stack.Contains(_obj))
        {
            stack.Push(_obj);
        }
    }
}
