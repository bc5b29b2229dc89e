/*
 * Settings are stored as ints in PlayerPrefs and converted to T, so a stored 1 reads as true for
 * bool. A missing key gives T's default.
 */
using System;
using UnityEngine;

namespace Game.GlobalComponent.Quality
{
    public enum SystemSettingsList
    {
        PerformanceDetected
    }

    public class BaseProfile
    {
        public static T ResolveValue<T>(string name)
        {
            if (!PlayerPrefs.HasKey(name)) return default(T);
            return (T)Convert.ChangeType(PlayerPrefs.GetInt(name), typeof(T));
        }
    }
}
