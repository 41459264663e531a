/*
 * Debug overlay of a battle (debug builds): the units alive on each side, the fight time, and
 * buttons that end the battle as won or lost at once.
 */
using UnityEngine;

namespace Soldier.Data
{
    public class FightingDebugGUI : MonoBehaviour
    {
        void OnGUI()
        {
            GUILayout.Label("A: " + UnitManager2D.Instance.UnitListA.Count + "  B: " + UnitManager2D.Instance.UnitListB.Count);
            if (FightTimeKeeper.Inst != null)
            {
                GUILayout.Label("Time: " + (int)FightTimeKeeper.Inst.TotalFightTime);
            }
            if (GUILayout.Button("Win"))
            {
                FightingManager.Inst.GameWin();
            }
            if (GUILayout.Button("Lose"))
            {
                FightingManager.Inst.GameLost();
            }
        }
    }
}
