/*
 * A behaviour with no members; Program reads only whether it is enabled.
 */
using UnityEngine;

namespace Game.GlobalComponent
{
    public class PrivacyViewController : MonoBehaviour
    {
    }
}
