/*
 * A strategy offers three forms of attack: with no direction, along a given direction, or at a
 * victim, each taking the owner, the muzzle cone and the damage.
 */
using Game.Character.CharacterController;
using UnityEngine;

namespace Game.Weapons
{
    public interface IAttackStategy
    {
        void Attack(HitEntity owner, ConeCollisionChecker muzzle, float damage);
        void Attack(HitEntity owner, Vector3 direction, ConeCollisionChecker muzzle, float damage);
        void Attack(HitEntity owner, HitEntity victim, ConeCollisionChecker muzzle, float damage);
    }
}
