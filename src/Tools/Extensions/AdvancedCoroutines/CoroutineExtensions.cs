/*
 * Chains coroutine steps: the result yields the first routine and then either the second or a call
 * to the action, so the runner must finish a yielded routine before moving on.
 */
using System;
using System.Collections;

namespace Tools.Extensions.AdvancedCoroutines
{
    public static class CoroutineExtensions
    {
        public static IEnumerator Then(this IEnumerator first, IEnumerator next)
        {
            yield return first;
            yield return next;
        }

        public static IEnumerator Then(this IEnumerator first, Action next)
        {
            yield return first;
            next();
        }
    }
}
