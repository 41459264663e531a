/*
 * Sits in every battlefield scene and tells which mission the scene is and at what level, for the
 * born points, the enemy waves of a directly opened scene, and the loader (a scene holding one is
 * already loaded). A scene component, so it goes away with its battlefield.
 */
using UnityEngine;

public class BattleUnitsConfig : MonoBehaviour
{
    public string missionId;
    public int missionLevel = 1;
}
