/*
 * An aircraft that moves to within 300 units of its target point and fires a single
 * MakeSuperMedical projectile from FirePos to that point. It then waits one bullet interval and
 * hides FirePos.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 医疗飞机
/// 负责治疗地面上所有部队的血量，伤害小
/// 一般来说医疗飞机已经会在地面部队上方了，所以他们其实离得并不远
/// </summary>
public class MedicalAircraft : GeneralAircraft
{
    protected override int GetARRIVE_DIS() { return 300; }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        int bulletCnt = 1;
        for (int i = 0; i < bulletCnt; ++i)
        {
            Vector3 firePos = DataUtil.GetVisableZ(FirePos.transform.position);
            BulletMgr2D.instance.MakeSuperMedical(firePos, DataUtil.GetVisableZ(targetPoint), attackerInfo);//射出治疗子弹

            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
        FirePos.SetActive(false);
    }
}
