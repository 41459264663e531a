/*
 * Fills a small info panel's labels from different kinds of battlefield objects, with one Init
 * overload per kind. The unit overload writes every label and colors the text by isA. The other
 * overloads first reset all labels to empty and blue through ClearAll, set only the labels that
 * apply, and move the panel to the object's position at z = -80. Most visible text comes from
 * LanguageManager lookups.
 */
using UnityEngine;

public class UnitInfoPanel : MonoBehaviour {

    public UILabel unitNameLabel;

    public UILabel lvLabel;
    public UILabel attackLabel;
    public UILabel hpLabel;
    public UILabel distanceLabel;

    public UILabel attackVal;
    public UILabel hpVal;
    public UILabel distanceVal;

    public Color blue;
    public Color red;
   
	
	/// <summary>
	/// Writes every label itself, so unlike the other overloads it needs no ClearAll, and it leaves
	/// the panel's scale and position unchanged.
	/// </summary>
	public void Init(string unitCode, int level, float attack, float hp, float distance, bool isA)
    {
        if (isA)
        {
            SetTextColor(blue);
        }
        else
        {
            SetTextColor(red);
        }

        unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetUnitShortName(unitCode);

        hpLabel.text = "HP:";
        distanceLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Distance") + ":";

        // Casting truncates, so an hp of 99.9 shows as 99.
        hpVal.text = (int)hp + string.Empty;

        // Checked in order, so a code containing E3 shows a Heal rate even if it also contains S1;
        // only codes with neither show DPS.
        if (unitCode.Contains("E3"))
        {
            attackLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Heal") + ":";
            attackVal.text = ((int)attack) + "/s";
        }
        else if (unitCode.Contains("S1"))
        {
            attackLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Repair") + ":";
            attackVal.text = ((int)attack) + "/s";
        }
        else
        {
            attackLabel.text = "DPS:";
            attackVal.text = ((int)attack) + string.Empty;
        }

        if (unitCode.Contains("H1"))
        {
            // Range is shown as a span from EtceteraValue.h1MinAtkRng to the truncated distance.
            distanceVal.text = EtceteraValue.h1MinAtkRng + "-" +((int)distance);
        }
        else
        {
            distanceVal.text = ((int) distance) + string.Empty;
        }

        lvLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Level") + " " + level.ToString();
    }

    public void Init(Mine mine)
    {
        transform.localScale = Vector3.one;
        ClearAll();
        SetTextColor(red);
        unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Landmine");
        attackLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Dmg") + ":";
        distanceLabel.text = MonoSingleton<LanguageManager>.inst.GetText("DmgArea") + ":";

        lvLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Level") + " " + mine.Level.ToString();
        attackVal.text = mine.Damage.ToString();
        // The damage-area value is a fixed 120 rather than read from the mine.
        distanceVal.text = 120.ToString();

        // The panel is placed 55 units below the mine.
        Vector3 v3 = mine.transform.position - new Vector3(0, 55, 0);
        v3.z = -80f;
        this. transform.position = v3;
    }
    public void Init(MiddleBornPoint mbp)
    {

        transform.localScale = Vector3.one;

        ClearAll();

        // Only the name and level are shown; every other label stays empty from ClearAll.
        unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetText("GC2");

        lvLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Level") + " " + mbp.unitLevel.ToString();

        Vector3 v3 =mbp.transform.position;
        v3.z = -80f;
        this.transform.position = v3;
    }

    public void Init(Fort fort)
    {
        transform.localScale = Vector3.one;

        ClearAll();

        // Only the headquarters name is filled, chosen by whether the fort is on side A.
        if (fort.isA)
        {
            unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Your HQ");
        }
        else
        {
            unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetText("Enemy HQ");
        }


        Vector3 v3 = fort.transform.position + new Vector3(0, 20, 0);
        v3.z = -80f;
        this.transform.position = v3;
    }

    public void Init(Transform target, ShowObstacleType type)
    {
        transform.localScale = Vector3.one;
        ClearAll();

        // Each listed obstacle shows its name and its effect in lvLabel; any other type leaves
        // every label empty.
        switch (type)
        {
            case ShowObstacleType.EffectSpeedArea:
                unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetText("EffectSpeedArea");
                lvLabel.text = MonoSingleton<LanguageManager>.inst.GetText("SoilderSpd")+":-50%";
                break;

            case ShowObstacleType.ObstacleBox:
                unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetText("ObstacleBox");
                lvLabel.text = MonoSingleton<LanguageManager>.inst.GetText("SoilderDef")+":+50%";
                break;

            case ShowObstacleType.SandBags:
                unitNameLabel.text = MonoSingleton<LanguageManager>.inst.GetText("SandBags");
                lvLabel.text = MonoSingleton<LanguageManager>.inst.GetText("SoilderDef") + ":+50%";
                break;
        }

        Vector3 v3 = target.transform.position;
        v3.z = -80f;
        this.transform.position = v3;
    }
    private void ClearAll()
    {
        SetTextColor(blue);
        unitNameLabel.text = string.Empty;
        attackLabel.text = string.Empty;
        hpLabel.text = string.Empty;
        distanceLabel.text = string.Empty;

        attackVal.text = string.Empty;
        hpVal.text = string.Empty;
        distanceVal.text = string.Empty;
        lvLabel.text = string.Empty;
    }

    /// <summary>
    /// unitNameLabel is not recolored here; only the stat labels and the level label take col.
    /// </summary>
    private void SetTextColor(Color col)
    {
        attackLabel.color = col;
        hpLabel.color = col;
        distanceLabel.color = col;

        attackVal.color = col;
        hpVal.color = col;
        distanceVal.color = col;
        lvLabel.color = col;
    }
}
