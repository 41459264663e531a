/*
 * A plain data holder for one unit code's initial attributes. Its fifteen public fields cover
 * population, attack timing, bullets, distances, damage, hp, speed, build time, category, avoid
 * and cri. ToString prints every field in declaration order.
 */
using UnityEngine;

/// <summary>
/// 单位的初始属性
/// </summary>
public class UnitInitAttr {

    public string code;
    public int popu;
    public float atkFreq;
    public int bulletNum;
    public float bulletInterval;
    public float atkDist;
    public float damageDist;
    public float aimDuration;

    public float damage;
    public int hp;
    public int speed;
    public float buildTime;
    public ArmyCategory category;

    public float avoid;
    public float cri;

    public override string ToString()
    {
        return string.Format("[UnitInitAttr: code={0}, popu={1}, atkFreq={2}, bulletNum={3}, bulletInterval={4}, atkDist={5}, damageDist={6}, aimDuration={7}, damage={8}, hp={9}, speed={10}, buildTime={11}, category={12}, avoid={13}, cri={14}]"
            , code, popu, atkFreq, bulletNum, bulletInterval, atkDist, damageDist, aimDuration, damage, hp, speed, buildTime, category, avoid, cri);
    }
}
