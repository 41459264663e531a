/*
 * Plays a short marker effect and then returns itself to the object pool. Init clears old
 * particles and turns on smoke emission unless the unit code is a medic or spirit air force unit.
 * It then plays the cycle system, stops both at 1 s, and returns to the pool at 1.5 s.
 */
using UnityEngine;

/// <summary>
/// 标记目标时的 烟雾效果
/// </summary>
public class MarkSmoke : MonoBehaviour {
    public ParticleEmitter smokeEmitter;
    public ParticleSystem cycle;

    public void Init(string _unitCode) {
        smokeEmitter.ClearParticles();
        if (DataUtil.IsMedicAirforce(_unitCode) || DataUtil.IsSpiritAirforce(_unitCode)) {
            // nothing to do.
        } else {
            smokeEmitter.emit = true;
        }
        cycle.Play();

        // Cancels pending timers so that re-initialising a reused pooled object restarts them
        // instead of stacking a second set.
        CancelInvoke();
        Invoke("SelfStop", 1.0f);
        Invoke("SelfDestroy", 1.5f);
    }

    void SelfStop() {
        smokeEmitter.emit = false;
        cycle.Stop();
    }

    void SelfDestroy() {
        ObjectPoolManager.destroyPooled(gameObject);
    }
}
