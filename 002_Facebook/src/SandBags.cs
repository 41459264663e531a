/*
 * Removes this sandbag obstacle, with a roadblock sound and a sandbag explosion effect, when an
 * armor unit whose code contains T4, U1 or U2 enters its trigger. Other units pass through without
 * effect.
 */
using System;
using UnityEngine;

public class SandBags : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		BasicUnit component = other.GetComponent<BasicUnit>();
		if (component != null && component.Category == ArmyCategory.ARMOR && (component.UnitCode.Contains("T4") || component.UnitCode.Contains("U1") || component.UnitCode.Contains("U2")))
		{
			this.SelfDestroy();
		}
	}

	private void SelfDestroy()
	{
		UnitsAudioHelper.PlayClip("roadblock", base.transform.position, SoundType.expl);
		ExplosionManager.instance.MakeExpEffect(ExplosionType.SANDBAG, base.transform.position, Quaternion.identity, 1f);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
