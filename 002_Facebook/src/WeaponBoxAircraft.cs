/*
 * An aircraft that moves to within 300 units of its target point, hides FirePos and drops a single
 * weapon box from FirePos's position to that point.
 */
using System.Collections;
using UnityEngine;

public class WeaponBoxAircraft : GeneralAircraft
{
    protected override int GetARRIVE_DIS() { return 300; }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        int bulletCnt = 1;
        FirePos.SetActive(false);
        for (int i = 0; i < bulletCnt; ++i)
        {
            Vector3 firePos = DataUtil.GetVisableZ(FirePos.transform.position);
            BulletMgr2D.instance.MakeSuperWeaponBox(firePos, DataUtil.GetVisableZ(targetPoint), attackerInfo);

            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }
}
