/*
 * A U2Tank whose gun transform is the one named gun.
 */
using UnityEngine;

public class MAUS : U2Tank 
{
    protected override string GetGunTransName() 
    {
        return "gun";
    }
}
