/*
 * A singleton casts a shot from its camera along the camera's forward, bent by a scatter vector,
 * and returns the nearest thing hit other than the shooter.
 */
using System.Linq;
using Game.Character.CharacterController;
using Game.Weapons;
using UnityEngine;

namespace Game.GlobalComponent
{
    public struct ShootResult
    {
        public GameObject TargetObject;
        public HitEntity HitEntity;
        public Vector3 HitPosition;
        public float RayLength;
    }

    public class TargetManager : MonoBehaviour
    {
        public static TargetManager Instance { get; private set; }

        public Camera Camera;

        private void Awake()
        {
            Instance = this;
        }

        public ShootResult ShootFromCamera(HitEntity owner, Vector3 scatter, out Vector3 direction, float distance, PersonalWeapon weapon, bool isPlayer)
        {
            // Scatter is added before normalizing, so with forward +z a scatter of (0, 1, 0) tilts
            // the ray 45 degrees upward.
            direction = (Camera.transform.forward + scatter).normalized;
            foreach (var hit in Physics.RaycastAll(Camera.transform.position, direction, distance).OrderBy(hit => hit.distance))
            {
                // Hits are sorted nearest first, and only the owner's own object is passed over.
                // The first other collider stops the ray, and HitEntity is null when that object
                // has none.
                if (hit.collider.gameObject != owner.gameObject)
                    return new ShootResult { TargetObject = hit.collider.gameObject, HitEntity = hit.collider.GetComponent<HitEntity>(), HitPosition = hit.point, RayLength = hit.distance };
            }
            // On a miss, both objects are null, the position is zero and RayLength is the full
            // distance.
            return new ShootResult { RayLength = distance };
        }
    }
}
