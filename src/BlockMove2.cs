using Landfall.TABS;
using UnityEngine;

/// <summary>
/// The unit's block move: blocks a projectile unless it blocked one less than cooldown seconds ago.
/// </summary>
public class BlockMove2 : MonoBehaviour
{
    public float cooldown;
    float lastBlock = float.NegativeInfinity;

    public bool ProjectileBlock(GameObject projectile, HitData hit)
    {
        if (Time.time - lastBlock < cooldown)
        {
            return false;
        }
        lastBlock = Time.time;
        return true;
    }
}
