/*
 * Default bomber attack: a coroutine drops bulletNum super bombs from the aircraft's current
 * position onto the same target point, spaced bulletInterval seconds apart.
 */
using UnityEngine;
using System.Collections;

public class BomberAircraft : GeneralAircraft
{
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        int bulletCnt = initAttr.bulletNum;
        for (int i = 0; i < bulletCnt; ++i)
        {
            BulletMgr2D.instance.MakeSuperBomb(DataUtil.GetVisableZ(transform.position), DataUtil.GetVisableZ(targetPoint), attackerInfo);
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }
}
