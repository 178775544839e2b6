/*
 * Makes a projectile skewer enemies using a pair of linked triggers, one flagged main. The main
 * trigger's first enemy contact records that unit and arms its partner. The partner, on touching
 * that same unit, joints to it, adds a sticking component to the shared parent and re-arms the
 * main trigger, which then joints to the next new enemy and sticks there.
 */
using Landfall.TABS;
using System.Collections.Generic;
using UnityEngine;

namespace HiddenUnits
{
    public class Pierce : MonoBehaviour
    {
        public Pierce otherPierce;
        public bool canPierce;
        public bool mainPierce;
        /// <summary>
        /// Units this trigger has already handled; the partner reads it to confirm it is touching
        /// the unit the main trigger met.
        /// </summary>
        public List<Unit> hitList = new List<Unit>();

        public void OnTriggerEnter(Collider col)
        {
            // An enemy is a collider whose rigidbody root has a Unit with a Team different from
            // the Unit on this object's root.
            if (col.attachedRigidbody && col.attachedRigidbody.transform.root.GetComponent<Unit>() && col.attachedRigidbody.transform.root.GetComponent<Unit>().Team != transform.root.GetComponent<Unit>().Team)
            {
                Unit t = col.attachedRigidbody.transform.root.GetComponent<Unit>();
                if (mainPierce)
                {
                    if (canPierce && !hitList.Contains(t))
                    {
                        Debug.Log("third pierce");
                        hitList.Add(t);
                        JointActions.AttachJoint(GetComponent<Rigidbody>(), col.attachedRigidbody, 0f, 1000f, true, true, 1000f);
                        canPierce = false;
                        // This relies on the ProjectileStick the partner added to the parent,
                        // since the main trigger is only re-armed by that partner.
                        GetComponentInParent<ProjectileStick>().Stick(col.attachedRigidbody.transform, transform.parent.forward + Random.insideUnitSphere * 0.2f, col.attachedRigidbody.position, col.attachedRigidbody);
                    }
                    else if (!hitList.Contains(t))
                    {
                        Debug.Log("first pierce");
                        hitList.Add(t);
                        otherPierce.canPierce = true;
                    }
                }
                else if (canPierce && otherPierce.hitList.Contains(t) && !hitList.Contains(t))
                {
                    Debug.Log("second pierce");
                    hitList.Add(t);
                    JointActions.AttachJoint(GetComponent<Rigidbody>(), col.attachedRigidbody, 0f, 1000f, true, true, 1000f);
                    canPierce = false;
                    otherPierce.canPierce = true;
                    Debug.Log("cringer");
                    // Adding it here lets the main trigger's later GetComponentInParent call find
                    // it.
                    transform.parent.gameObject.AddComponent<ProjectileStick>().spring = 0.4f;
                }
            }
        }
    }
}
