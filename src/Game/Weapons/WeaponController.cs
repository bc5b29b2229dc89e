/*
 * Holds a reference to the weapon currently in use, and nothing more.
 */
using UnityEngine;

namespace Game.Weapons
{
    public class WeaponController : MonoBehaviour
    {
        public PersonalWeapon CurrentWeapon;
    }
}
