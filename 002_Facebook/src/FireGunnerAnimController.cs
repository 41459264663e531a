/*
 * Overrides Fire so the fire clip starts only when it is not already playing, letting repeated
 * calls continue it. The clip length is returned either way.
 */
using UnityEngine;

public class FireGunnerAnimController : GeneralSoldierAnimController
{
    public override float Fire()
    {
        if (boneAnim.IsPlaying("fire") == false)
        {
            boneAnim["fire"].wrapMode = WrapMode.ClampForever;
            boneAnim["fire"].time = 0f;
            boneAnim.Play("fire");
        }

        return boneAnim["fire"].length;
    }
}
