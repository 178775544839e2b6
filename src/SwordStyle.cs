/*
 * Pushes a unit's right hand toward a blade and then makes it hold a given weapon object. DoGrab
 * starts a coroutine that raises the hand's drag and pushes the hand toward feelPoint1. After
 * feelingBladeDelay it pushes toward feelPoint2, and after startGrabDelay it restores the drag and
 * calls Grab. Grab, guarded by holdingRight, disables the right-hand colliders and equips
 * weaponToGrab through SetWeapon, or through HoldingHandlerMulti when the unit has no
 * holdingHandler. Ungrab clears the flag and lets go. Start must run first, since every method
 * reads the cached unit.
 */
using Landfall.TABS;
using Landfall.TABS.AI.Components;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SwordStyle : MonoBehaviour
{
    /// <summary>
    /// Root unit, cached in Start; every other method assumes it is set.
    /// </summary>
    Unit unit;
    /// <summary>
    /// True between a Grab and the next Ungrab, so neither does its work twice in a row.
    /// </summary>
    bool holdingRight;
    public bool holdWithBothHands;
    public GameObject weaponToGrab;
    public float feelingBladeDelay;
    public float startGrabDelay;
    public Transform feelPoint1;
    public Transform feelPoint2;
    public float animMultiplier;
    /// <summary>
    /// Multiplies the hand's drag during StartGrabbing and divides it back afterwards; with 4, a
    /// drag of 2 becomes 8 and then returns to 2.
    /// </summary>
    public float dragMultiplier;
    public void Start()
    {
        unit = transform.root.GetComponent<Unit>();
    }

    /// <summary>
    /// Raised by each Grab that switches holdingRight on, before any weapon is set.
    /// </summary>
    public UnityEvent grabEvent = new UnityEvent();
    public UnityEvent ungrabEvent = new UnityEvent();

    public void SetHoldingWithBothHandsTrue()
    {
        holdWithBothHands = true;
    }
    public void SetHoldingWithBothHandsFalse()
    {
        holdWithBothHands = false;
    }
    public void Grab()
    {
        if (!holdingRight)
        {
            holdingRight = true;
            grabEvent.Invoke();
            // Turns off every collider found under the unit's right hand before the weapon is
            // attached.
            foreach (Collider c in unit.GetComponentInChildren<HandRight>().GetComponentsInChildren<Collider>())
            {
                c.enabled = false;
            }
            if (unit.holdingHandler)
            {
                // Cleared before SetWeapon, which sets it again only when the blueprint has a
                // fistRef.
                unit.WeaponHandler.fistRefernce = null;
                // Equips weaponToGrab in the right hand with fresh prop data and the main rig's
                // rotation; the returned Weapon is not used.
                SetWeapon(unit, unit.Team, weaponToGrab, new PropItemData(), HoldingHandler.HandType.Right, unit.data.mainRig.rotation, new List<GameObject>());
                return;
            }
            else
            {
                // Units without a holdingHandler fall back to HoldingHandlerMulti, which gets the
                // same weaponToGrab object for each of its main hands.
                if(unit.GetComponentInChildren<HoldingHandlerMulti>())
                {
                    HoldingHandlerMulti holding = unit.GetComponentInChildren<HoldingHandlerMulti>();
                    foreach(HandRight hand in holding.mainHands)
                    {
                        holding.SetWeapon(hand.gameObject, weaponToGrab);
                    }
                }
            }
        }
    }

    public void DoGrab()
    {
        StartCoroutine(StartGrabbing());
    }

    public IEnumerator StartGrabbing()
    {
        // The drag raised here is divided back after the second wait, so the extra damping lasts
        // only through both pushes.
        unit.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>().drag *= dragMultiplier;
        // VelocityChange adds animMultiplier units of speed toward feelPoint1 at once, regardless
        // of the hand's mass.
        unit.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>().AddForceAtPosition((feelPoint1.transform.position - unit.GetComponentInChildren<HandRight>().transform.position).normalized * animMultiplier, unit.GetComponentInChildren<HandRight>().transform.position, ForceMode.VelocityChange);
        yield return new WaitForSeconds(feelingBladeDelay);
        unit.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>().AddForceAtPosition((feelPoint2.transform.position - unit.GetComponentInChildren<HandRight>().transform.position).normalized * animMultiplier, unit.GetComponentInChildren<HandRight>().transform.position, ForceMode.VelocityChange);
        yield return new WaitForSeconds(startGrabDelay);
        unit.GetComponentInChildren<HandRight>().GetComponent<Rigidbody>().drag /= dragMultiplier;
        // Runs after both delays; if the unit already holds, Grab does nothing, but the pushes
        // have still happened.
        Grab();
        yield break;
    }

    public void Ungrab()
    {
        if (holdingRight)
        {
            holdingRight = false;
            ungrabEvent.Invoke();
            // Only the holdingHandler path lets go here; the flag and ungrabEvent change for every
            // unit.
            if (unit.holdingHandler)
            {
                unit.holdingHandler.LetGoOfWeapon(weaponToGrab);
            }

        }
    }

    /// <summary>
    /// Attaches weaponObject for the given hand and returns its Weapon. It returns null when
    /// weaponObject is null, or when the unit has no WeaponHandler, after passing the object to a
    /// MultipleWeaponHandler if there is one.
    /// </summary>
    public Weapon SetWeapon(Unit unit, Team team, GameObject weaponObject, PropItemData weaponData, HoldingHandler.HandType handType, Quaternion rotation, List<GameObject> objects, bool isUnitEditor = false)
    {
        WeaponHandler weaponHandler = unit.GetComponentInChildren<WeaponHandler>();
        if (!weaponHandler)
        {
            MultipleWeaponHandler multi = unit.GetComponentInChildren<MultipleWeaponHandler>();
            if (multi)
            {
                multi.SetWeapon(weaponObject, handType);
            }
            return null;
        }
        else
        {
            if (unit.unitBlueprint.fistRef)
            {
                weaponHandler.fistRefernce = unit.unitBlueprint.fistRef;
            }
            Torso torso = unit.GetComponentInChildren<Torso>();
            if (weaponObject != null)
            {
                // Places the weapon half a unit in front of the torso and parents it to the unit
                // root; holdables keep this placement, while other objects are then snapped to a
                // hand.
                weaponObject.transform.position = torso.transform.position + torso.transform.forward * 0.5f;
                weaponObject.transform.rotation = rotation;
                weaponObject.transform.SetParent(unit.transform);
                objects.Add(weaponObject);
                Weapon weapon = weaponObject.GetComponent<Weapon>();
                WeaponItem weaponItem = weaponObject.GetComponent<WeaponItem>();
                Holdable holdable = weaponObject.GetComponent<Holdable>();
                MeleeWeapon meleeWeapon = weaponObject.GetComponent<MeleeWeapon>();
                RangeWeapon rangeWeapon = weaponObject.GetComponent<RangeWeapon>();
                // Blueprints with removeCloseRangeMiss zero the ranged weapon's extra melee
                // cooldown and spread.
                if (unit.unitBlueprint.removeCloseRangeMiss && rangeWeapon)
                {
                    rangeWeapon.extraCDInMelee = 0f;
                    rangeWeapon.extraSpreadInMelee = 0f;
                }
                if (holdable)
                {
                    if (holdable.useAlternaticeForIceGiant && unit.GetComponent<IceGiant>())
                    {
                        holdable.holdableData.relativePosition = holdable.iceGiantRelativePosition;
                    }
                    if (handType == HoldingHandler.HandType.Right)
                    {
                        unit.holdingHandler.rightHandActivity = HoldingHandler.HandActivity.Holding;
                        // Also marks the left hand as holding, though only the right hand's object
                        // is assigned.
                        if (holdWithBothHands)
                        {
                            unit.holdingHandler.leftHandActivity = HoldingHandler.HandActivity.Holding;
                        }
                        
                        unit.holdingHandler.rightObject = holdable;
                    }
                    else
                    {
                        unit.holdingHandler.leftHandActivity = HoldingHandler.HandActivity.Occupied;
                        unit.holdingHandler.leftObject = holdable;
                        // Left-hand holdables are mirrored: weaponSeparation is added to x, then x
                        // and both rotation x values are negated; x 0.3 with separation 0.2 gives
                        // -0.5.
                        holdable.holdableData.relativePosition.x += unit.unitBlueprint.weaponSeparation;
                        holdable.holdableData.relativePosition.x *= -1f;
                        holdable.holdableData.upRotation.x *= -1f;
                        holdable.holdableData.forwardRotation.x *= -1f;
                    }
                    holdable.holdingHandler = unit.holdingHandler;
                }
                else
                {
                    // Objects without a Holdable are parented straight to the chosen hand at its
                    // position and rotation.
                    Transform parent = (handType == HoldingHandler.HandType.Right) ? unit.GetComponentInChildren<HandRight>().transform : unit.GetComponentInChildren<HandLeft>().transform;
                    weaponObject.transform.position = parent.position;
                    weaponObject.transform.rotation = parent.rotation;
                    weaponObject.transform.parent = parent;
                }
                weaponHandler.SetWeapon(weapon, handType);
                weaponItem.Initialize(team);
                // Prop data is applied only when non-null; Grab always passes a new instance.
                if (weaponData != null)
                {
                    weaponItem.SetPropData(weaponData, team);
                }
                return weapon;
            }
            return null;
        }
    }
}
