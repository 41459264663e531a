/*
 * Captures an attacker's stats for computing the damage it deals. The constructor copies level,
 * code, hit range and the upgrade damage bonus once, so later changes to the unit's level are not
 * reflected. GetDamage applies the bonuses per enemy category, and GetRuntimeRealPowerOneShoot
 * splits that total per bullet and applies critical hits.
 */
using UnityEngine;

public class AttackerInfo2D
{
    public BasicUnit attacker;

    public int level;
    public bool isCRI;
    public float powerUpValue;

    private UnitInitAttr initAttr;
    private string attackerCode;
    private float fixedHitRange;
    private bool isFlamer;
    private float atkAdd;

    public AttackerInfo2D(BasicUnit _attacker)
    {
        attacker = _attacker;
        initAttr = _attacker.InitAttr;
        level = _attacker.Level;
        attackerCode = _attacker.UnitCode;
        fixedHitRange = initAttr.damageDist;
        UnitUpgradeAttr attr = BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(attackerCode, level);
        atkAdd = attr.GetAttrVal(UnitAttrType.Damage);
        powerUpValue = 0f;        
        // Any unit code containing "E8" or "T2" is flagged as a flamer.
        if (attackerCode.Contains("E8") || attackerCode.Contains("T2"))
        {
            isFlamer = true;
        }
        else
        {
            isFlamer = false;
        }
    }

    public string AttackerCode
    {
        get { return attackerCode; }
    }

    public bool IsFlamer
    {
        get { return isFlamer; }
    }

    public bool IsA()
    {
        return attacker.IsA;
    }

    public float GetHitRange()
    {
        return fixedHitRange;
    }

    public float GetSqrHitRange()
    {
        return fixedHitRange * fixedHitRange;
    }

    /** 取得自己出手時的攻擊傷害值 */
    public float GetDamage(ArmyCategory _enemyCategory)
    {
        float pureDamage = initAttr.damage;
        float result = pureDamage;
        // With no attacker, the bare base damage is returned. Example: damage 100, atkAdd 20,
        // addRate 10 and powerUpValue 0.5 give 120, then 132, then 182. The power-up scales only
        // the base damage.
        if (attacker != null)
        {
            float addRate = attacker.AtkAddRatio[(int)_enemyCategory];
            result += atkAdd;
            result += result * addRate * 0.01f;
            result += pureDamage * powerUpValue;
        }
        return result;
    }

    /** 單發實際攻擊力 */
    public float GetRuntimeRealPowerOneShoot(ArmyCategory _enemyCategory)
    {
        float result = GetDamage(_enemyCategory);
        // Example: 182 with bulletNum 2 gives 91 per bullet, which is then multiplied by
        // attackCRIRatio when isCRI is set.
        result /= initAttr.bulletNum;

        if (isCRI)
        {
            result *= EtceteraValue.attackCRIRatio;
        }

        return result;
    }

    /** 每間隔時間發射子彈數目 */
    public float GetAtkCountPerInterval()
    {
        return this.initAttr.bulletNum;
    }
}
