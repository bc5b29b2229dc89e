/*
 * Handles a sustained area attack as a coroutine on the weapon. Every Attack overload ignores its
 * direction or victim, starts the same AttackProc and stores it in FlameAttackCoroutine. Each
 * second the loop spends one energy, gathers HitEntities in a box in front of the muzzle that also
 * pass the cone check, and hands them to Scheduler as a TriggerContext that deals damage per tick.
 * Each returned TimedTrigger gets a pooled fire visual that tracks it.
 */
using Game.Character.CharacterController;
using Game.EventScheduling;
using Game.GlobalComponent;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tools.Extensions.AdvancedCoroutines;
using UnityEngine;

namespace Game.Weapons
{
    public class PersonalWeaponFire : IAttackStategy
    {
        private DamageType _type;
        [SerializeField] private int EnergyCapacitor;

        private readonly PersonalWeapon weapon;

        [SerializeField] private int flameTicks = 20;

        [SerializeField] private float period = 0.3f;

        public PersonalWeaponFire(PersonalWeapon pWeapon)
        {
            weapon = pWeapon;
        }
        public void Attack(HitEntity owner, ConeCollisionChecker muzzle, float damage)
        {
                weapon.FlameAttackCoroutine  = weapon.StartCoroutine(AttackProc(owner, muzzle, damage));
        }

        public void Attack(HitEntity owner, Vector3 direction, ConeCollisionChecker muzzle, float damage)
        {
            weapon.FlameAttackCoroutine = weapon.StartCoroutine(AttackProc(owner, muzzle, damage));
        }

        public void Attack(HitEntity owner, HitEntity victim, ConeCollisionChecker muzzle, float damage)
        {
            weapon.FlameAttackCoroutine = weapon.StartCoroutine(AttackProc(owner, muzzle, damage));
        }


        public IEnumerator AttackProc(HitEntity owner, ConeCollisionChecker muzzle, float damage)
        {
            float endTimer = Time.timeSinceLevelLoad + weapon.AttackLength;
            yield return new WaitForSeconds(weapon.AttackFlameDelay);

            weapon.VfxContainer.gameObject.SetActive(true);
            
            // Ends only when the player switches away from this weapon or energy reaches zero.
            while (
                PlayerManager.Instance.WeaponController.CurrentWeapon == weapon &&
                weapon.EnergyCurrent > 0)
            {
                weapon.EnergyCurrent -= 1;
                IEnumerable<HitEntity> hitEnteties = GetAreaRecivers(muzzle, owner);
                // The query is lazy, so colliders are gathered when Scheduler enumerates the
                // targets.
                var context = new TriggerContext<HitEntity>(hitEnteties, (target, i) =>
                {
                    // Each tick deals Explosion-type damage at the target's own position with a
                    // zero direction, and the tick index is not used.
                    target.OnHit(DamageType.Explosion, owner, damage, target.transform.position, Vector3.zero);
                });
                IEnumerable<TimedTrigger> flamed = Scheduler.Instance.Enqueue(context, flameTicks, period);
                AddVisuals(flamed);

                // A new batch of triggers is enqueued every second, so a target that stays in
                // range gets a new trigger each time.
                yield return new WaitForSeconds(1);
            }
            weapon.VfxContainer.gameObject.SetActive(false);
            // Reset only when the loop finishes by itself.
            weapon.FlameAttackCoroutine = null;
        }

        private IEnumerable<HitEntity> GetAreaRecivers(ConeCollisionChecker muzzle, HitEntity owner)
        {
            // The box is centred 7.5 units ahead of the muzzle with half-extents 10, 10, 20, so it
            // spans 20 by 20 by 40 units. No rotation is passed, so it stays aligned to the world
            // axes and the cone check does the aiming.
            return Physics.OverlapBox(muzzle.transform.position+muzzle.transform.forward*7.5f, new Vector3(10, 10, 20))
                .Select(collider => collider.GetComponent<HitEntity>())
                .Where(x => x != null && x != owner)
                .Where(hit => muzzle.CheckFrustum(hit.transform.position));
        }

        private void AddVisuals(IEnumerable<TimedTrigger> flamed)
        {
            foreach (var entity in flamed)
            {
                var fireInstance = PoolManager.Instance.GetFromPool<FireViewController>
                    (weapon.WeaponEffectVisualPrefab);

                // One pooled visual per trigger.
                fireInstance.Track(entity);
            }
        }
    }
}
