/*
 * Base controller holding the SmoothMoves BoneAnimation and the owning BasicUnit, with virtual
 * hooks that do nothing by default and are overridden per soldier type. Awake must run before
 * subclasses use random or unit. Start makes stand1 loop.
 */
using System;
using UnityEngine;
using SmoothMoves;

public class SoldierAnimationController : MonoBehaviour
{
    [SerializeField]
    protected BoneAnimation boneAnim;
    protected System.Random random;
    protected BasicUnit unit;

    private void Awake()
    {
        // Seeding with the instance ID gives each soldier its own sequence, even for soldiers
        // created at the same moment.
        random = new System.Random(gameObject.GetInstanceID());
        unit = gameObject.GetComponent<BasicUnit>();
    }

    private void Start()
    {
        boneAnim["stand1"].wrapMode = WrapMode.Loop;
    }

    public void SetAutomatically(bool _isPlayAutomatically)
    {
        boneAnim.playAutomatically = _isPlayAutomatically;
    }

    public virtual void ResetRunAnimSpeed(float _speed)
    {
        foreach (SmoothMoves.AnimationStateSM currentAnim in boneAnim)
        {
            if (currentAnim.name == "run")
            {
                // A NaN speed is ignored, leaving the run speed as it was.
                if (float.IsNaN(_speed))
                {
                    continue;
                }
                currentAnim.speed = _speed;
            }
        }
    }

    /// <summary>
    /// The default clip length is 0, so a caller waiting on it does not wait.
    /// </summary>
    public virtual float Fire()
    {
        return 0f;
    }

    public virtual bool IsFiring()
    {
        return false;
    }

    public virtual void CrossFadeToStand()
    {
    }

    public virtual void CrossFadeToRun()
    {
    }

    public virtual void ReadyToAttack()
    {
    }

    public virtual float DestroyAnim()
    {
        return 0f;
    }

    public virtual void StopAllAnim()
    {
    }

    public virtual void Regression()
    {
    }

    public virtual void Relax()
    {
    }
}
