/*
 * Two components hook WerewolfSpawner's spawnUnitAction to carry state over to the spawned unit.
 * TransferForceWerewolf copies this unit's main-rig velocity onto every rig of the new unit.
 * TransferPossessionWerewolf moves the possess camera into the new unit when it was controlling
 * this one.
 */
using Landfall.TABS;
using UnityEngine;

public class TransferForceWerewolf : MonoBehaviour
{
    void Start()
    {
        WerewolfSpawner spawner = GetComponent<WerewolfSpawner>();
        spawner.spawnUnitAction += Transfer;
    }

    public void Transfer(GameObject unitRoot)
    {
        Unit spawnedUnit = unitRoot.GetComponent<Unit>();
        Unit thisUnit = transform.root.GetComponent<Unit>();
        for(int i = 0; i < spawnedUnit.data.allRigs.AllRigs.Length; i++)
        {
            // Every rig gets the same velocity, so the new body keeps this one's motion.
            spawnedUnit.data.allRigs.AllRigs[i].velocity = thisUnit.data.mainRig.velocity;
        }
    }
}
public class TransferPossessionWerewolf : MonoBehaviour
{
    void Start()
    {
        WerewolfSpawner spawner = GetComponent<WerewolfSpawner>();
        if (spawner)
        {
            spawner.spawnUnitAction += Transfer;
        }
    }

    public void Transfer(GameObject unitRoot)
    {
        CameraAbilityPossess possess = MainCam.instance.GetComponentInParent<CameraAbilityPossess>();
        Unit spawnedUnit = unitRoot.GetComponent<Unit>();
        Unit thisUnit = transform.root.GetComponent<Unit>();
        if (possess && possess.currentUnit == thisUnit)
        {
            possess.EnterUnit(spawnedUnit);
        }
    }
}
