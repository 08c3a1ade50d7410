/*
 * Gives a UI button a press animation with iTween. Pointer down or pointer enter scales the object
 * to 1.1 on x and y over 0.1 seconds, and a click or pointer exit scales it back to 1. Start wires
 * these handlers once, and OnDisable resets the scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button01 : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => onClick());

        // OnExit
        EventTrigger.Entry exitEntry = new EventTrigger.Entry();
        exitEntry.eventID = EventTriggerType.PointerExit;
        exitEntry.callback.AddListener((tmp) => { onClick(); });

        // OnEnter
        EventTrigger.Entry enterEntry = new EventTrigger.Entry();
        enterEntry.eventID = EventTriggerType.PointerEnter;
        enterEntry.callback.AddListener((tmp) => { onPushDown(); });

        // OnDown
        EventTrigger.Entry downEntry = new EventTrigger.Entry();
        downEntry.eventID = EventTriggerType.PointerDown;
        downEntry.callback.AddListener((tmp) => { onPushDown(); });

        // The EventTrigger is added at runtime and its list is replaced, so only these three
        // entries fire.
        var trigger = gameObject.AddComponent<EventTrigger>();
        trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
        trigger.triggers.Add(downEntry);
        trigger.triggers.Add(exitEntry);
        trigger.triggers.Add(enterEntry);
    }

    private void OnDisable()
    {
        // The tween is stopped first so that a running ScaleTo cannot overwrite the reset; z keeps
        // its current value.
        iTween.Stop(gameObject);
        Vector3 scale = gameObject.transform.localScale;
        scale.x = 1; scale.y = 1;
        gameObject.transform.localScale = scale;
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
