using Game.EventScheduling;
using UnityEngine;

namespace Game.Weapons
{
    public class FireViewController : MonoBehaviour
    {
        // The trigger sits on its target's object, so the fire follows the target.
        public void Track(TimedTrigger trigger)
        {
            transform.SetParent(trigger.transform);
            transform.position = trigger.transform.position;
            trigger.SubscribeOnFinish(() =>
            {
                transform.SetParent(null);
                gameObject.SetActive(false);
            });
        }
    }
}
