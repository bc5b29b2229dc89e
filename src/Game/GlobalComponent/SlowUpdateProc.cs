/*
 * An empty class with no members.
 */
namespace Game.GlobalComponent
{
    public class SlowUpdateProc
    {
    }
}
