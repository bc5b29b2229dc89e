/*
 * A singleton runs timed triggers. Enqueue adds a TimedTrigger to each target, binds it to the
 * context's strategy, and steps it from a coroutine on the scheduler until it reports done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.EventScheduling
{
    public class Scheduler : MonoBehaviour
    {
        public static Scheduler Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        // Run here, not on the target, so that a target gone inactive still gets its finish actions.
        public IEnumerable<TimedTrigger> Enqueue<T>(TriggerContext<T> context, int lifespan, float period) where T : MonoBehaviour
        {
            // Enqueue is not an iterator, so every trigger is made and started before it returns.
            var triggers = new List<TimedTrigger>();
            foreach (T target in context.targets)
            {
                var trigger = target.gameObject.AddComponent<TimedTrigger>();
                trigger.Init(target, tick => context.strategy(target, tick), lifespan, period);
                triggers.Add(trigger);
                StartCoroutine(Run(trigger));
            }
            return triggers;
        }

        private IEnumerator Run(TimedTrigger trigger)
        {
            // The first MoveNext runs at once, inside StartCoroutine, and each later one runs
            // Period seconds after the last. The end action and Reset follow the first false.
            while (trigger.MoveNext())
                yield return new WaitForSeconds(trigger.Period);
            trigger.InvokeEndAction();
            trigger.Reset();
        }
    }
}
