/*
 * A component that is also an IEnumerator. Each MoveNext passes the next tick index, counting up
 * from zero, to the effect, and it stops once lifespan ticks have run or the target is no longer
 * active and enabled. Init must run before the first step. Callbacks passed to SubscribeOnFinish
 * run together, once, on InvokeEndAction.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.EventScheduling
{
    public class TimedTrigger : MonoBehaviour, IEnumerator
    {
        private MonoBehaviour target;
        private int lifespan;
        private int localTime = 0;
        private Action<int> effect;
        private float period = 0.1f;

        private Action endEffect;
        public TimedTrigger()
        {
        }

        public float Period => period;
        public bool IsValid => target != null && target.isActiveAndEnabled;

        public bool MoveNext()
        {
            // A destroyed or disabled target ends the sequence without calling the effect again.
            if (!IsValid) return false;
            effect(localTime++);
            // With lifespan 10 the effect gets indices 0 to 9, and the call that passes 9 returns
            // false.
            return localTime < lifespan;
        }
        public void Reset()
        {
            // Reset removes this component instead of rewinding localTime; Init is what sets it
            // back to zero.
            Destroy(this);
        }
        public object Current
        {
            get => localTime;
            private set
            {
                if(value is int)
                    localTime = (int)value;
            }
        }

        public void InvokeEndAction()
        {
            if(endEffect != null)
            {
                endEffect();
                // Cleared after the call, so a second InvokeEndAction does nothing until new
                // callbacks are subscribed.
                endEffect = null;
            }
        }

        public void SubscribeOnFinish(Action end)
        {
            endEffect += end;
        }

        public void Init(MonoBehaviour target, Action<int> effect, int lifespan = 10, float period = 0.1f)
        {
            this.target = target;
            this.lifespan = lifespan;
            this.effect = effect;
            this.period = period;
            Current = 0;
        }
    }
}
