// Stand-in for the game's own code (Landfall.TABS), which can't be had here: only the members that
// the plug-in and its host call, each keeping what it was given where a caller can see it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landfall.TABS
{
    public enum Team
    {
        Red,
        Blue
    }

    public class Unit : MonoBehaviour
    {
        public Team Team;
        public UnitBlueprint unitBlueprint = new UnitBlueprint();

        /// <summary>
        /// The first body in the unit's tree is its main rig.
        /// </summary>
        public UnitData data => new UnitData { mainRig = GetComponentInChildren<Rigidbody>(), allRigs = new UnitRigs { AllRigs = GetComponentsInChildren<Rigidbody>() } };
        public HoldingHandler holdingHandler => GetComponentInChildren<HoldingHandler>();
        public WeaponHandler WeaponHandler => GetComponentInChildren<WeaponHandler>();
    }

    public class UnitData
    {
        public Rigidbody mainRig;
        public UnitRigs allRigs;
    }

    public class UnitRigs
    {
        public Rigidbody[] AllRigs;
    }

    public class UnitBlueprint : UnityEngine.Object
    {
        public GameObject fistRef;
        public bool removeCloseRangeMiss;
        public float weaponSeparation;
    }

    public class ContentDatabase
    {
        static ContentDatabase instance;
        public readonly List<UnitBlueprint> units = new List<UnitBlueprint>();

        public static ContentDatabase Instance() => instance;

        /// <summary>
        /// The game makes its database once it has loaded.
        /// </summary>
        public static void Create() => instance = new ContentDatabase();

        public void AddUnit(UnitBlueprint unit) => units.Add(unit);
    }

    public static class JointActions
    {
        /// <summary>
        /// Joins body to connectedBody; the settings are not simulated.
        /// </summary>
        public static Joint AttachJoint(Rigidbody body, Rigidbody connectedBody, params object[] settings)
        {
            Joint joint = body.gameObject.AddComponent<Joint>();
            joint.connectedBody = connectedBody;
            return joint;
        }
    }

    public class ProjectileStick : MonoBehaviour
    {
        public float spring;

        public void Stick(Transform target, Vector3 direction, Vector3 point, Rigidbody targetBody)
        {
            transform.position = point;
            transform.SetParent(target);
        }
    }

    public class HitData
    {
        public Vector3 point;
    }

    public abstract class ProjectileSurfaceEffect : MonoBehaviour
    {
        public abstract bool DoEffect(HitData hit, GameObject projectile);
    }

    public class HandRight : MonoBehaviour
    {
    }

    public class HandLeft : MonoBehaviour
    {
    }

    public class Torso : MonoBehaviour
    {
    }

    public class IceGiant : MonoBehaviour
    {
    }

    public class HoldingHandler : MonoBehaviour
    {
        public enum HandType
        {
            Right,
            Left
        }

        public enum HandActivity
        {
            Free,
            Holding,
            Occupied
        }

        public HandActivity rightHandActivity;
        public HandActivity leftHandActivity;
        public Holdable rightObject;
        public Holdable leftObject;

        public void LetGoOfWeapon(GameObject weapon)
        {
            if (rightObject && rightObject.gameObject == weapon)
            {
                rightObject = null;
                rightHandActivity = HandActivity.Free;
            }
            if (leftObject && leftObject.gameObject == weapon)
            {
                leftObject = null;
                leftHandActivity = HandActivity.Free;
            }
        }
    }

    public class HoldingHandlerMulti : MonoBehaviour
    {
        public List<HandRight> mainHands = new List<HandRight>();
        public readonly Dictionary<GameObject, GameObject> weapons = new Dictionary<GameObject, GameObject>();

        public void SetWeapon(GameObject hand, GameObject weapon) => weapons[hand] = weapon;
    }

    public class PropItemData
    {
    }

    public class WeaponHandler : MonoBehaviour
    {
        public GameObject fistRefernce;
        public readonly Dictionary<HoldingHandler.HandType, Weapon> weapons = new Dictionary<HoldingHandler.HandType, Weapon>();

        public void SetWeapon(Weapon weapon, HoldingHandler.HandType hand) => weapons[hand] = weapon;
    }

    public class MultipleWeaponHandler : MonoBehaviour
    {
        public readonly Dictionary<HoldingHandler.HandType, GameObject> weapons = new Dictionary<HoldingHandler.HandType, GameObject>();

        public void SetWeapon(GameObject weaponObject, HoldingHandler.HandType hand) => weapons[hand] = weaponObject;
    }

    public class Weapon : MonoBehaviour
    {
    }

    public class MeleeWeapon : Weapon
    {
    }

    public class RangeWeapon : Weapon
    {
        public float extraCDInMelee;
        public float extraSpreadInMelee;
    }

    public class WeaponItem : MonoBehaviour
    {
        public Team team;
        public PropItemData propData;

        public void Initialize(Team team) => this.team = team;

        public void SetPropData(PropItemData data, Team team) => propData = data;
    }

    public class HoldableData
    {
        public Vector3 relativePosition;
        public Vector3 upRotation;
        public Vector3 forwardRotation;
    }

    public class Holdable : MonoBehaviour
    {
        public bool useAlternaticeForIceGiant;
        public HoldableData holdableData = new HoldableData();
        public Vector3 iceGiantRelativePosition;
        public HoldingHandler holdingHandler;
    }

    public class WerewolfSpawner : MonoBehaviour
    {
        public Action<GameObject> spawnUnitAction;

        /// <summary>
        /// Hands the new form's root to everyone who listens.
        /// </summary>
        public void Spawn(GameObject unitRoot) => spawnUnitAction?.Invoke(unitRoot);
    }

    public class CameraAbilityPossess : MonoBehaviour
    {
        public Unit currentUnit;

        public void EnterUnit(Unit unit) => currentUnit = unit;
    }

    public class MainCam : MonoBehaviour
    {
        public static MainCam instance;
    }
}

namespace Landfall.TABS.AI.Components
{
    // Makes the namespace that SwordStyle.cs imports exist.
    internal class NamespaceMarker
    {
    }
}
