/*
 * Bundles a set of targets with a strategy that takes one target and an int tick index. Both
 * fields are read-only after construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.EventScheduling
{
    public class TriggerContext<TMonoBehaviour> where TMonoBehaviour : MonoBehaviour
    {
        public readonly Action<TMonoBehaviour, int> strategy;
        public readonly IEnumerable<TMonoBehaviour> targets;

        public TriggerContext(IEnumerable<TMonoBehaviour> targets, Action<TMonoBehaviour, int> strategy)
        {
            this.strategy = strategy;
            this.targets = targets;
        }
    }
}
