/*
 * Flies one reused path object from an emit point to the enemy and, on arrival, shows one reused
 * explosion and reports the hit. The constructor hooks the path animator to Explode and hides both
 * objects. Emit starts the flight again, and Explode hides the path, shows the explosion for a
 * second and then passes attackIndex to the attack callback.
 */
using UnityEngine;

namespace CalviNor
{
    /// <summary>
    /// A ranged attack: the path effect flies from the emit point to the enemy in explosionTime
    /// seconds; where it lands the explosion shows and the attack callback gets the attack's index.
    /// </summary>
    public class LongDistanceEffect
    {
        /// <summary>
        /// A new explosion within this second restarts the wait, since AutoDeactivater.Play stops
        /// the wait already running.
        /// </summary>
        private const float ExplosionLifeTime = 1f;

        protected int attackIndex;
        protected Transform emitPoint;
        protected GameObject pathEffect;
        protected GameObject explosionEffect;
        protected float explosionTime;
        protected MethodInt attack;
        protected PointToPointAnimator effectPathAnimator;

        public LongDistanceEffect(int attackIndex, Transform emitPoint, GameObject pathEffect, GameObject explosionEffect, float explosionTime, MethodInt attack)
        {
            this.attackIndex = attackIndex;
            this.emitPoint = emitPoint;
            this.pathEffect = pathEffect;
            this.explosionEffect = explosionEffect;
            this.explosionTime = explosionTime;
            this.attack = attack;

            effectPathAnimator = pathEffect.GetComponent<PointToPointAnimator>();
            if (effectPathAnimator == null)
            {
                effectPathAnimator = pathEffect.AddComponent<PointToPointAnimator>();
            }
            // Set once: every flight of this effect ends in Explode.
            effectPathAnimator.SetCallback(Explode);

            pathEffect.SetActive(false);
            explosionEffect.SetActive(false);
        }

        public void Attack()
        {
            Emit();
        }

        public virtual void Emit()
        {
            // Placed before activation so the effect doesn't show for a frame at its previous
            // spot.
            pathEffect.transform.position = emitPoint.position;
            pathEffect.SetActive(true);
            // The enemy's position is read once here, so an enemy that moves during the flight is
            // not followed.
            effectPathAnimator.Play(emitPoint.position, GameController.GetEnemyPosition(), explosionTime, PointToPointAnimator.PathType.RandomCurve);
        }

        protected virtual void Explode()
        {
            pathEffect.SetActive(false);
            // The explosion appears where the flight ended.
            explosionEffect.transform.position = pathEffect.transform.position;
            explosionEffect.SetActive(true);

            AutoDeactivater deactivater = explosionEffect.GetComponent<AutoDeactivater>();
            if (deactivater == null)
            {
                deactivater = explosionEffect.AddComponent<AutoDeactivater>();
            }
            deactivater.Set(null, ExplosionLifeTime);
            deactivater.Play();

            // The callback runs only after the visuals are set up.
            SystemExtensions.SafeInvoke(attack, attackIndex);
        }
    }
}
