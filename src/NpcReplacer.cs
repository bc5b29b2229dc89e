/*
 * Holds Inspector-assigned references to a humanoid NPC and to replacement model, hips and left
 * and right hand objects.
 */
using UnityEngine;

public class NpcReplacer : MonoBehaviour
{
    [SerializeField]
    private Game.Enemy.HumanoidNPC npc;
    [SerializeField]
    private GameObject newModel;
    [SerializeField]
    private GameObject newHips;
    [SerializeField]
    private GameObject lHand;
    [SerializeField]
    private GameObject rHand;

    private void Replace()
    {
    }
}
