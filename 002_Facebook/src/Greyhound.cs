/*
 * A simple tank whose gun transform is the one named paoguan.
 */
using UnityEngine;

public class Greyhound : SimpleTank
{
    protected override string GetGunTransName() 
    {
        return "paoguan";
    }
}
