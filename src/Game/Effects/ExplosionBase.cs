/*
 * Once Init is called, the explosion hits every collider whose sphere reaches within range of its
 * centre, the owner included. Each HitEntity among them loses the full damage, with no falloff,
 * and each rigid body is pushed away from the centre.
 */
using Game.Character.CharacterController;
using UnityEngine;

namespace Game.Effects
{
    public class ExplosionBase : MonoBehaviour
    {
        public void Init(HitEntity owner, float damage, float range, float force)
        {
            foreach (var collider in Physics.OverlapSphere(transform.position, range))
            {
                Vector3 away = collider.transform.position - transform.position;
                var hitEntity = collider.GetComponent<HitEntity>();
                if (hitEntity) hitEntity.OnHit(DamageType.Explosion, owner, damage, transform.position, away);
                var body = collider.GetComponent<Rigidbody>();
                // A collider exactly at the centre has a zero away vector, which normalizes to
                // zero, so it gets no push.
                if (body) body.AddForce(away.normalized * force, ForceMode.VelocityChange);
            }
        }
    }
}
