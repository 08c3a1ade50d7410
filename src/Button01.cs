using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button01 : MonoBehaviour
{
    private void Start()
    {
        // Releasing a click shrinks the button back to scale 1.
        GetComponent<Button>().onClick.AddListener(() => onClick());

        // OnExit
        EventTrigger.Entry downEntry = new EventTrigger.Entry();
        // Leaving the button also shrinks it back, so a press dragged off the button does not stay
        // enlarged.
        downEntry.eventID = EventTriggerType.PointerExit;
        downEntry.callback.AddListener((tmp) => { onClick(); });

        // OnEnter
        EventTrigger.Entry downExit = new EventTrigger.Entry();
        // Hovering and pressing both grow the button to 1.1.
        downExit.eventID = EventTriggerType.PointerEnter;
        downExit.callback.AddListener((tmp) => { onPushDown(); });

        // OnDown
        EventTrigger.Entry upEntry = new EventTrigger.Entry();
        upEntry.eventID = EventTriggerType.PointerDown;
        upEntry.callback.AddListener((tmp) => { onPushDown(); });

        var trigger = gameObject.AddComponent<EventTrigger>();
        // Replaces any entry list the new EventTrigger starts with, so only these three entries
        // are active.
        trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
        trigger.triggers.Add(upEntry);
        trigger.triggers.Add(downEntry);
        trigger.triggers.Add(downExit);
    }

    private void OnDisable()
    {
        // Stops a running tween first, or it would keep writing scale after the reset; x and y go
        // back to 1 so the button is not left enlarged when re-enabled.
        iTween.Stop(gameObject);
        Vector3 sc = gameObject.transform.localScale;
        sc.x = 1; sc.y = 1;
        gameObject.transform.localScale = sc;
    }

    public void onPushDown()
    {
        iTween.ScaleTo(gameObject,
            iTween.Hash("x", 1.1, "y", 1.1, "delay", 0f, "time", 0.1f)
        );
    }

    private void onClick()
    {
        iTween.ScaleTo(gameObject,
            iTween.Hash("x", 1d, "y", 1d, "delay", 0f, "time", 0.1f)
        );
    }
}
