/*
 * Controls a side's wall: its Init sets the color and facing, and its destruction sequence runs
 * when a FortExplosion event names this side. Start and OnDestroy add and remove the event
 * listener as a pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 围墙
/// </summary>
public class Fort : MonoBehaviour {
    public GameObject bodyBlue;
    public GameObject bodyBlue_dead;
    public GameObject bodyRed;
    public GameObject bodyRed_dead;
    public GameObject radar;
    public GameObject[] fortWindows;
    public bool isA;
    Country country;  //国家种类
    BattleSite site;
    bool hasExplosioned = false;
    void Start() {
        Messenger<bool>.AddListener("FortExplosion", FortExplosion);
    }
    void OnDestroy() {
        Messenger<bool>.RemoveListener("FortExplosion", FortExplosion);
    }
    /// <summary>
    /// Side A shows the blue body and the other side shows red. Both dead bodies start hidden.
    /// </summary>
    public void Init(bool _isA, Country _country, BattleSite _site) {
        country = _country;
        site = _site;
        isA = _isA;
        bodyBlue.SetActive(_isA);
        bodyRed.SetActive(!_isA);
        bodyBlue_dead.SetActive(false);
        bodyRed_dead.SetActive(false);
        transform.position = DataUtil.GetSuitablePos(transform.position);
        Rotate();
    }

    /// <summary>
    /// 死亡
    /// </summary>
    IEnumerator Destroy() {
        // After a 1-second delay, the live body is swapped for its dead version. Then three
        // fragment bursts follow 0.3 s apart, at 50 units below, level with and 50 units above the
        // wall's position on z = 0.
        yield return new WaitForSeconds(1.0f);
        if (bodyBlue.activeSelf) {
            bodyBlue.SetActive(false);
            bodyBlue_dead.SetActive(true);
        }
        if (bodyRed.activeSelf) {
            bodyRed.SetActive(false);
            bodyRed_dead.SetActive(true);
        }
        radar.SetActive(false);
        foreach (GameObject go in fortWindows) {
            go.SetActive(false);
        }
        string tempCode = DataUtil.GetCountryHeadCode(country) + "C1";
        Vector3 exploPos = transform.position;
        exploPos.z = 0;
        ExplosionManager.instance.FortExplosion(transform.position);
        InGameCameraControl.Inst.FocusTaget(transform);
        FragmentManager.instance.BreakFragment(tempCode, exploPos + Vector3.up * -50, Quaternion.identity);
        InGameCameraControl.Inst.ShakeCamera(10f, 2f);
        yield return new WaitForSeconds(0.3f);
        FragmentManager.instance.BreakFragment(tempCode, exploPos, transform.rotation);
        yield return new WaitForSeconds(0.3f);
        FragmentManager.instance.BreakFragment(tempCode, exploPos + Vector3.up * 50, Quaternion.identity);
    }

    /// <summary>
    /// 根据方向旋转
    /// </summary>
    void Rotate() {
        Vector3 angle = Vector3.zero;
        // The right-side wall is turned 180 degrees around y to face the other way.
        if (site == BattleSite.Right) {
            angle.y = 180f;
        } else {
            angle.y = 0f;
        }
        transform.rotation = Quaternion.Euler(angle);
    }

    void FortExplosion(bool isA) {
        // The flag stops a repeated event from starting the destruction sequence twice.
        if (isA == this.isA && !hasExplosioned) {
            hasExplosioned = true;
            StartCoroutine(Destroy());
        }
    }
}
