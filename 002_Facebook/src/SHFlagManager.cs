/*
 * The flag on a fort. ShowRightNow puts the owner's flag at the top of the pole at once; when the
 * fort falls, Up changes it to the enemy's flag and raises that from the foot of the pole to the
 * top in upTime seconds.
 */
using UnityEngine;

public class SHFlagManager : MonoBehaviour
{
    public PackedSprite flag;
    public float poleHeight = 60f;
    public float upTime = 2f;

    private Country country;
    private Vector3 topPos;
    private float upStartTime = -1f;

    public void ShowRightNow(Country _country)
    {
        country = _country;
        topPos = flag.transform.localPosition;
        upStartTime = -1f;
        flag.PlayAnim(_country.ToString());
        flag.Hide(false);
    }

    public void Up()
    {
        country = DataUtil.AutoConfigEnemyCountry(country);
        flag.PlayAnim(country.ToString());
        flag.transform.localPosition = topPos - Vector3.up * poleHeight;
        upStartTime = Time.time;
    }

    void Update()
    {
        if (upStartTime < 0f)
        {
            return;
        }
        float t = Mathf.Clamp01((Time.time - upStartTime) / upTime);
        flag.transform.localPosition = topPos - Vector3.up * poleHeight * (1f - t);
        if (t >= 1f)
        {
            upStartTime = -1f;
        }
    }
}
