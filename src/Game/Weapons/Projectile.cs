/*
 * Holds a projectile's hit data. Init records the shooter, damage, damage type and defence-ignore
 * value, and the explosion fields keep the prefab's values.
 */
using Game.Character.CharacterController;
using UnityEngine;

namespace Game.Weapons
{
    public class Projectile : MonoBehaviour
    {
        public DamageType HitDamageType = DamageType.Energy;
        public float ProjectileDamage = 10;
        public GameObject ExplosionPrefab;
        public float ExplosionDamage = 20;
        public float ExplosionRange = 1;
        public float ExplosionForce = 5;
        public HitEntity Owner;
        public float DefenceIgnorence;

        public void Init(HitEntity owner, int id, float damage, DamageType type, float defenceIgnorence)
        {
            Owner = owner;
            ProjectileDamage = damage;
            HitDamageType = type;
            DefenceIgnorence = defenceIgnorence;
        }
    }
}
