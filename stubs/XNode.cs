// Stand-in for xNode's two base classes (XNode), which no registry serves; not the library.
using UnityEngine;

namespace XNode
{
    public abstract class NodeGraph : ScriptableObject
    {
    }

    public abstract class Node : ScriptableObject
    {
    }
}
