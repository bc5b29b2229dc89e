/*
 * Holds a PersonalWeapon's attack strategies and forwards each Attack overload to the one
 * currently selected. SetMode selects by index and raises the mode-changed event. The constructor
 * selects index 0 before anyone can subscribe, so subscribers are never told about the initial
 * mode.
 */
using Game.Character.CharacterController;
using UnityEngine;

namespace Game.Weapons
{
    public class WeaponModeContext
    {
        public delegate void ModeChangedDelegate(int mode);
        private readonly PersonalWeapon weapon;
        private readonly IAttackStategy[] modes;
        private IAttackStategy currentStategy;

        public WeaponModeContext(PersonalWeapon weapon, IAttackStategy[] modes)
        {
            this.weapon = weapon;
            this.modes = modes;
            SetMode(0);
        }

        private event ModeChangedDelegate OnModeChanged;

        public void SubscribeOnModeSwitch(ModeChangedDelegate action)
        {
            OnModeChanged += action;
        }

        public void Attack(HitEntity owner, ConeCollisionChecker muzzle, float damage)
        {
            currentStategy.Attack(owner, muzzle, damage);
        }

        public void Attack(HitEntity owner, Vector3 direction, ConeCollisionChecker muzzle, float damage)
        {
            currentStategy.Attack(owner, direction, muzzle, damage);
        }

        public void Attack(HitEntity owner, HitEntity victim, ConeCollisionChecker muzzle, float damage)
        {
            currentStategy.Attack(owner, victim, muzzle, damage);
        }

        public IAttackStategy CurrentStrategy => currentStategy;

        public void SetMode(int idx)
        {
            // There is no bounds check: an index outside modes throws, and an empty array makes
            // the constructor throw.
            currentStategy = modes[idx];
            if (OnModeChanged != null) OnModeChanged(idx);
        }

        public int GetMode()
        {
            // Matches by reference. It returns the first index if a strategy appears twice, and -1
            // if the current strategy is not in modes.
            for (int i = 0; i < modes.Length; i++)
                if(currentStategy == modes[i])
                    return i;
            return -1;
        }
    }
}
