/*
 * One block of a battlefield's terrain, in world positions: where the block starts, the spots
 * where the computer side's soldiers and armour take up their first positions, and the enemy
 * units standing on it from the start (position -> unit code without country letter).
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockBean
{
    public Vector3 startPosition;
    public List<Vector3> soilderPositions = new List<Vector3>();
    public List<Vector3> armorPositions = new List<Vector3>();
    public Dictionary<Vector3, string> posUnitDic = new Dictionary<Vector3, string>();
}
