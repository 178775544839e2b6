/*
 * Hands each projectile hit to blockMove.ProjectileBlock and raises onBlock with the hit point
 * only when that reports a block; DoEffect always returns true.
 */
using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;

public class SurfaceBlockers : ProjectileSurfaceEffect
{
    public BlockMove2 blockMove;

    public OnHitEvent onBlock;

    private void Start()
    {

    }

    public override bool DoEffect(HitData hit, GameObject projectile)
    {
        if (blockMove.ProjectileBlock(projectile, hit))
        {
            onBlock?.Invoke(hit.point);
        }
        return true;
    }

    public class OnHitEvent : UnityEvent<Vector3>
    {
    }
}
