/*
 * An xNode graph asset, created from the asset menu, that stores a start State.
 */
using UnityEngine;
using XNode;

namespace Game.Mission.Boss.AI
{
    [CreateAssetMenu(fileName = "AIGraph", menuName = "Mission/Boss/Create AIGragh", order = 1)]
    public class AIGraph : NodeGraph
    {
        [HideInInspector] public State m_StartState;
    }
}
