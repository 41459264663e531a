/*
 * A simple tank whose gun transform is the one named gun.
 */
using UnityEngine;

//法国坦克原型
public class HotchkissH38 : SimpleTank
{
    protected override string GetGunTransName() 
    {
        return "gun";
    }
}
