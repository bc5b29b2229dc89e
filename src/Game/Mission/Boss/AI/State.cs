/*
 * A node type derived from xNode's Node, with no members of its own.
 */
using XNode;

namespace Game.Mission.Boss.AI
{
    public class State : Node
    {
    }
}
