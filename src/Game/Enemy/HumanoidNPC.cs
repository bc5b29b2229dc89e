/*
 * An empty behaviour with no members of its own.
 */
using UnityEngine;

namespace Game.Enemy
{
    public class HumanoidNPC : MonoBehaviour
    {
    }
}
