/*
 * A unit's health bar in the battlefield. HealthBarManager gives one to each unit that starts; the
 * bar then follows its owner at the given height, shows health over max health as the width of its
 * fill, carries the owner's state icons (affectMgr) and faces the battle camera. When its owner is
 * gone, recycled or bound to another bar, the bar goes back to the pool.
 */
using UnityEngine;

public class HealthBar2D : MonoBehaviour
{
    public Transform fill;
    public HealbarSize Size;
    public AffectMgr affectMgr;

    private GeneralUnit owner;
    private Vector3 offset;

    public void BindOwner(GeneralUnit _owner, Vector3 _offset)
    {
        owner = _owner;
        offset = _offset;
        RefreshValue();
        Follow();
    }

    public void RefreshValue()
    {
        if (owner == null || fill == null)
        {
            return;
        }
        float ratio = owner.MaxHealth > 0 ? Mathf.Clamp01(owner.Health / owner.MaxHealth) : 0f;
        Vector3 scale = fill.localScale;
        scale.x = ratio;
        fill.localScale = scale;
    }

    void LateUpdate()
    {
        if (owner == null || !owner.gameObject.activeInHierarchy || owner.HealthBar != this)
        {
            owner = null;
            ObjectPoolManager.destroyPooled(gameObject);
            return;
        }
        Follow();
    }

    void Follow()
    {
        transform.position = owner.transform.position + offset;
        // Mirrored cameras would show the bar back to front, so it is mirrored too.
        Vector3 scale = transform.localScale;
        scale.x = Mathf.Abs(scale.x) * (HealthBarManager.Instance.IsMirrored ? -1f : 1f);
        transform.localScale = scale;
    }
}
