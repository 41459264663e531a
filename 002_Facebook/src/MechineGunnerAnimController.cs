/*
 * Machine-gunner variant that hides the "buletsss" and "Treangle" bones before playing dead1.
 * Regression shows them again.
 */
using UnityEngine;

public class MechineGunnerAnimController : GeneralSoldierAnimController
{
    public override float DestroyAnim()
    {
        boneAnim.HideBone("buletsss", true);
        boneAnim.HideBone("Treangle", true);
        boneAnim["dead1"].wrapMode = WrapMode.Once;
        boneAnim.CrossFade("dead1");
        return boneAnim["dead1"].length;
    }

    public override void Regression()
    {
        try
        {
            if (boneAnim != null)
            {
                // Each bone is checked for existence before being shown, and any exception is
                // swallowed, so Regression can run on a partly set-up animation.
                if (boneAnim.GetBoneTransform("buletsss") != null)
                {
                    boneAnim.HideBone("buletsss", false);
                }
                if (boneAnim.GetBoneTransform("Treangle") != null)
                {
                    boneAnim.HideBone("Treangle", false);
                }
                
            }
        }
        catch
        { 
        }
    }
}
