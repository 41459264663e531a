/*
 * A FLAK variant whose gun transform is the one named paoguan.
 */
using UnityEngine;

public class M19 : FLAK {
    protected override string GetGunTransName() 
    {
        return "paoguan";
    }
}
