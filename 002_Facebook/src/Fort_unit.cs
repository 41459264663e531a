/*
 * Defense unit that swaps an intact body for a destroyed one when it dies. Start shows the intact
 * body and sets the flag from the country encoded in the unit code. StartDie plays the explosion,
 * spawns fragments, shakes the camera, and schedules EndDie 3 seconds later.
 */
using UnityEngine;

public class Fort_unit : DefenseUnit
{
    public GameObject normalBody;
    public GameObject destroyBody;
    public SHFlagManager sfm;

    protected override void Start()
    {
        base.Start();
        normalBody.SetActive(true);
        destroyBody.SetActive(false);
        sfm.ShowRightNow(DataUtil.GetCountryFromUnitCode(unitCode));
    }

    public override void StartDie()
    {
        PreEnterDie();

        normalBody.SetActive(false);
        destroyBody.SetActive(true);
        // Detaching the destroyed body keeps it in the world even if the unit's own object is
        // later moved or removed.
        destroyBody.transform.parent = null;
        UnitsAudioHelper.PlayClip(unitCode, _transform.position, SoundType.expl);

        Vector3 position = _transform.position;
        // Fragments spawn at z = 0, whatever depth the unit itself has.
        position.z = 0;
        FragmentManager.instance.BreakFragment(unitCode, position, _transform.rotation);

        FragmentManager.instance.BreakFragment(unitCode, position + Vector3.up * 50, Quaternion.identity);
        FragmentManager.instance.BreakFragment(unitCode, position + Vector3.up * -50, Quaternion.identity);

        InGameCameraControl.Inst.ShakeCamera(10, 0.4f);
        // Invoke finds EndDie by its name as a string, so renaming the method silently stops
        // PreExitDie from running.
        Invoke("EndDie", 3);
        sfm.Up();
    }

    public override void DieProgress()
    {
        
    }

    public override void EndDie()
    {
        PreExitDie();
    }

}
