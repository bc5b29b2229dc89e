/*
 * A singleton that holds a world centre, which ResetDynamicWorldCenter copies from the player's
 * position. That call needs PlayerManager.Instance to be set first.
 */
using UnityEngine;

namespace Game.GlobalComponent
{
    public class SectorManager : MonoBehaviour
    {
        public static SectorManager Instance { get; private set; }

        public Vector3 DynamicWorldCenter;

        private void Awake()
        {
            Instance = this;
        }

        public void ResetDynamicWorldCenter()
        {
            DynamicWorldCenter = PlayerManager.Instance.transform.position;
        }
    }
}
