/*
 * A singleton that holds the player's weapon controller. Instance is whichever PlayerManager woke
 * last.
 */
using Game.Weapons;
using UnityEngine;

namespace Game.GlobalComponent
{
    public class PlayerManager : MonoBehaviour
    {
        public static PlayerManager Instance { get; private set; }

        public WeaponController WeaponController;

        private void Awake()
        {
            Instance = this;
        }
    }
}
