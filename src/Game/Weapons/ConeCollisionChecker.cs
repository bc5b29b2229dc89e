/*
 * A point passes when its distance along this object's forward is at most Length and its angle off
 * that forward is at most Angle degrees.
 */
using UnityEngine;

namespace Game.Weapons
{
    public class ConeCollisionChecker : MonoBehaviour
    {
        public float Angle = 30;
        public float Length = 15;

        public bool CheckFrustum(Vector3 point)
        {
            Vector3 offset = point - transform.position;
            return Vector3.Dot(offset, transform.forward) <= Length && Vector3.Angle(transform.forward, offset) <= Angle;
        }
    }
}
