/*
 * Fires a path effect from an emit point toward a computed point rather than at a target, with the
 * reach and the mirroring set per attack.
 */
using UnityEngine;

public class TargetlessLongDistanceEffect : CalviNor.LongDistanceEffect
{
    protected bool isFlipX;
    
    protected float distance = 10f;
    
    public TargetlessLongDistanceEffect(int attackIndex, Transform emitPoint, GameObject pathEffect, GameObject explosionEffect, float explosionTime, CalviNor.MethodInt attack, float distance) : base(attackIndex, emitPoint, pathEffect, explosionEffect, explosionTime, attack)
    {
        this.distance = distance;
    }
    
    public virtual void Attack(bool flipX)
    {
        // Stored first so that Emit, which reads it, uses this attack's facing.
        isFlipX = flipX;
        base.Attack();
    }
    
    public override void Emit()
    {
        pathEffect.transform.position = emitPoint.position;
        pathEffect.gameObject.SetActive(true);
        effectPathAnimator.Play(emitPoint.position, TargetPoint(emitPoint.position, emitPoint.eulerAngles.z ,distance, isFlipX), 1f);
    }
    
    public Vector3 TargetPoint(Vector3 original, float emitAngle, float distance, bool flipX)
    {
        float angle = CalviNor.Calculation.AngleToRadians(emitAngle);
        // Adds jitter between -1 and 2 to the local copy only, so the field keeps its value. With
        // angle 0, distance 10 and no jitter, the offset is (-10, 0). flipX true keeps the sign of
        // the y offset, and false negates it.
        distance += UnityEngine.Random.Range(-1f,2f);
        int flipYAxis = flipX ? 1 : -1;
        
        return original + new Vector3(-distance * Mathf.Cos(angle), distance * Mathf.Sin(angle) * flipYAxis);
    }
}
