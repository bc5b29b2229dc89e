/*
 * Holds a reference to a waiting panel; the class itself does nothing with it.
 */
using UnityEngine;

namespace Game.GlobalComponent
{
    public class WaitingPanelController : MonoBehaviour
    {
        public GameObject PanelWaiting;
    }
}
