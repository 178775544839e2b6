using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs when a projectile hits this surface; the unit's block move decides whether the projectile
/// is blocked.
/// </summary>
public class SurfaceBlockers : ProjectileSurfaceEffect
{
    public BlockMove2 blockMove;

    public SurfaceBlockers.OnHitEvent onBlock;

    private void Start()
    {

    }

    public override bool DoEffect(HitData hit, GameObject projectile)
    {
        if (this.blockMove.ProjectileBlock(projectile, hit))
        {
            UnityEvent<Vector3> unityEvent = this.onBlock;
            // onBlock fires with the hit point only for a blocked projectile.
            if (unityEvent != null)
            {
                unityEvent.Invoke(hit.point);
            }
        }
        // Returns true whether or not the block succeeded.
        return true;
    }

    public class OnHitEvent : UnityEvent<Vector3>
    {
    }
}
