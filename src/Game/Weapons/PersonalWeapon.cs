/*
 * Holds a weapon's settings and runtime state. In Awake it builds a mode context over two attack
 * strategies that receive the weapon itself, so they read these fields whenever they act. It also
 * works out attack readiness and random scatter.
 */
using System;
using Game.Character.CharacterController;
using UnityEngine;

namespace Game.Weapons
{
    public enum RangedAttackState
    {
        Shoot,
        NotReady
    }

    public class PersonalWeapon : MonoBehaviour
    {
        public GameObject Projectile;
        public Transform Muzzle;
        public HitEntity WeaponOwner;
        public float AttackDistance = 100;
        public float AttackDelay = 0.5f;
        public float Scatter;
        public float CurveRate;
        public float ProjectileSpeedRate = 40;
        public float Damage = 10;
        public float ColdDamage = 10;
        public float DefenceIgnorence;
        /// <summary>
        /// Starting at negative infinity makes the first attack always ready, because Time.time
        /// minus it is infinite, which passes any AttackDelay.
        /// </summary>
        public float lastAttackTime = float.NegativeInfinity;
        public Action<PersonalWeapon> PerformAttackEvent;
        public Action<HitEntity> ShootAlarmEvent;

        public Coroutine FlameAttackCoroutine;
        public float AttackLength = 5;
        public float AttackFlameDelay = 0.5f;
        public Transform VfxContainer;
        public int EnergyCurrent;
        public GameObject WeaponEffectVisualPrefab;

        public WeaponModeContext ModeContext { get; private set; }

        private void Awake()
        {
            // Because this runs in Awake, the context exists as soon as AddComponent returns on an
            // active object, before any other field is set.
            ModeContext = new WeaponModeContext(this, new IAttackStategy[] { new PersonalWeaponCold(this), new PersonalWeaponFire(this) });
        }

        public Vector3 GetScatterVector()
        {
            // This gives a random point inside a sphere of radius Scatter; with Scatter 0 it is
            // always zero.
            return UnityEngine.Random.insideUnitSphere * Scatter;
        }

        public RangedAttackState GetRangedAttackState()
        {
            // With AttackDelay 0.5 and a last attack at 1.0 s, a time of 1.4 s gives NotReady and
            // 1.5 s gives Shoot, since the test is >=.
            return Time.time - lastAttackTime >= AttackDelay ? RangedAttackState.Shoot : RangedAttackState.NotReady;
        }

        public void OnShootAlarm(HitEntity owner)
        {
            if (ShootAlarmEvent != null) ShootAlarmEvent(owner);
        }
    }
}
