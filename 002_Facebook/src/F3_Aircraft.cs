/*
 * Bomber that stops 400 units from the target and releases every bomb from FirePos onto the target
 * point. It deactivates FirePos once the burst completes.
 */
using UnityEngine;
using System.Collections;

public class F3_Aircraft : BomberAircraft
{
    protected override int GetARRIVE_DIS()
    {
        return 400;
    }
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        int bulletCnt = initAttr.bulletNum;
        for (int i = 0; i < bulletCnt; ++i)
        {
            BulletMgr2D.instance.MakeSuperBomb(DataUtil.GetVisableZ(FirePos.transform.position), DataUtil.GetVisableZ(targetPoint), attackerInfo);
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
        FirePos.SetActive(false);
    }
}
