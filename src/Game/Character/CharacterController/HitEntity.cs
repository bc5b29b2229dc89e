/*
 * Health starts at 100, and each OnHit lowers it by the damage alone, with no lower limit, so
 * health can fall below zero.
 */
using UnityEngine;

namespace Game.Character.CharacterController
{
    public enum DamageType
    {
        Energy,
        Explosion
    }

    public class HitEntity : MonoBehaviour
    {
        public float Health = 100;

        public void OnHit(DamageType type, HitEntity owner, float damage, Vector3 point, Vector3 direction)
        {
            Health -= damage;
        }
    }
}
