/*
 * A simple tank whose gun transform is the one named gun.
 */
using UnityEngine;

public class Mardar : SimpleTank 
{
    protected override string GetGunTransName() 
    {
        return "gun";
    }
}
