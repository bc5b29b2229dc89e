/*
 * ResetSaves wipes every PlayerPrefs key, PerformanceDetected included.
 */
using UnityEngine;

namespace Game.GlobalComponent
{
    public class MenuPanelManager : MonoBehaviour
    {
        public void ResetSaves()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
