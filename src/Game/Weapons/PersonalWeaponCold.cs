/*
 * Handles projectile shots as one of a PersonalWeapon's attack strategies. Both firing overloads
 * first pass PrepareAttack, which allows a shot only in the Shoot ranged state. The camera-aimed
 * overload raycasts from the camera. If the hit is closer than one unit, it applies the projectile
 * prefab's damage and a pooled explosion at the hit point and spawns no projectile. Otherwise it
 * pushes a pooled projectile from the muzzle toward the aim point. The direction overload skips
 * the raycast. Every allowed shot ends with OnShootAlarm.
 */
using Game.Character.CharacterController;
using Game.GlobalComponent;
using UnityEngine;

namespace Game.Weapons
{
    public class PersonalWeaponCold : IAttackStategy
    {
        private const int MinDistanceForShoot = 1;
        private SlowUpdateProc EnergyRecharger;
        private readonly PersonalWeapon weapon;
        private DamageType type = DamageType.Energy;
        public PersonalWeaponCold(PersonalWeapon pWeapon)
        {
            weapon = pWeapon;
        }

        public void Attack(HitEntity owner, ConeCollisionChecker muzzle, float damage)
        {
            if (!PrepareAttack()) return;

            Vector3 randomSpeed = Vector3.zero;
            
            // Target handling.
            Vector3 direction;
            var result = TargetManager.Instance.ShootFromCamera(owner, weapon.GetScatterVector(), out  direction, weapon.AttackDistance, weapon, true);
            // With no target, the aim point is 100 units from the camera along the returned
            // direction.
            var point = result.TargetObject != null ? result.HitPosition :( TargetManager.Instance.Camera.transform.position + direction * 100);

            if(result.RayLength < MinDistanceForShoot)
            {
                // The prefab is only read for its damage and explosion values here; nothing is
                // spawned from it.
                Projectile projectile = weapon.Projectile.GetComponent<Projectile>();
                if(projectile)
                {
                    Debug.Log(result.HitEntity, result.HitEntity);
                    // Hit damage needs a hit entity, but the explosion is spawned at the point
                    // either way.
                    if (result.HitEntity) result.HitEntity.OnHit(projectile.HitDamageType, weapon.WeaponOwner, projectile.ProjectileDamage, point, direction);
                    GameObject explosion = PoolManager.Instance.GetFromPool(projectile.ExplosionPrefab, point, Quaternion.identity);
                    Effects.ExplosionBase explosionComponent = explosion.GetComponent<Effects.ExplosionBase>();

                    if (explosionComponent)
                    {
                        explosionComponent.Init(weapon.WeaponOwner, projectile.ExplosionDamage, projectile.ExplosionRange, projectile.ExplosionForce);
                    }
                }
            }
            else
            {
                var projectile = PoolManager.Instance.GetFromPool(weapon.Projectile);
                projectile.transform.position = weapon.Muzzle.position;
                projectile.transform.rotation = weapon.Muzzle.rotation;

                Vector3 pushVector = point - weapon.Muzzle.position;
                // A negative dot product means the aim point lies behind the muzzle, so the raw
                // camera direction is used instead of aiming backwards.
                if (Vector3.Dot(pushVector, weapon.Muzzle.forward) < 0)
                    pushVector = direction;
                // VelocityChange ignores mass. With aim (0,0,1), CurveRate 0.1 and
                // ProjectileSpeedRate 20, the added velocity is (0,2,20); randomSpeed stays zero.
                projectile.GetComponent<Rigidbody>().AddForce((pushVector.normalized + Vector3.up * weapon.CurveRate) * weapon.ProjectileSpeedRate + randomSpeed, ForceMode.VelocityChange);
                // Uses weapon.Damage with the Energy type, unlike the direction overload, which
                // passes ColdDamage.
                projectile.GetComponent<Projectile>().Init(weapon.WeaponOwner, -1, weapon.Damage, type, weapon.DefenceIgnorence);
            }   
            
            weapon.OnShootAlarm(owner);
        }

        public void Attack(HitEntity owner, Vector3 direction, ConeCollisionChecker muzzle, float damage)
        {
            if (!PrepareAttack()) return;

            Vector3 randomSpeed = Vector3.zero;

            // Instantiating new projectile near muzzle flash and add it force
            var clone = PoolManager.Instance.GetFromPool(weapon.Projectile);
            var rigidbody = clone.GetComponent<Rigidbody>();
            clone.transform.position = weapon.Muzzle.TransformPoint(0, 0, 0);
            clone.transform.rotation = weapon.Muzzle.transform.rotation;

            // The given direction is normalized, so its length does not change the projectile
            // speed.
            var pushVector = (direction.normalized + Vector3.up * weapon.CurveRate) * weapon.ProjectileSpeedRate + randomSpeed;
            rigidbody.AddForce(pushVector, ForceMode.VelocityChange);
            clone.GetComponent<Projectile>().Init(weapon.WeaponOwner, -1, weapon.ColdDamage, type, weapon.DefenceIgnorence);
            weapon.OnShootAlarm(owner);
        }

        /// <summary>
        /// This overload does nothing, not even PrepareAttack, so no time stamp, event or alarm
        /// follows.
        /// </summary>
        public void Attack(HitEntity owner, HitEntity victim, ConeCollisionChecker muzzle, float damage)
        {}

        protected bool PrepareAttack()
        {
            // Check for correct state
            if (weapon.GetRangedAttackState() != RangedAttackState.Shoot) return false;

            // Set only after the state check, so a refused attempt leaves lastAttackTime
            // unchanged.
            weapon.lastAttackTime = Time.time;

            // Event for charging objects
            if (weapon.PerformAttackEvent != null) weapon.PerformAttackEvent(weapon);
            return true;
        }
    }
}
