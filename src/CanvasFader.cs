using System;
using UnityEngine;

/// <summary>
/// Fades a target's CanvasGroup in (alpha 0 to 1) or out (1 to 0) over a time, then calls back.
/// A new Begin on the same target takes over the fade running there.
/// </summary>
public class CanvasFader : MonoBehaviour
{
    private CanvasGroup _group;
    private bool _isFadeOut;
    private float _duration;
    private float _time;
    private Action _onFinished;

    /// <summary>
    /// A duration of 0 sets the end alpha and calls back at once. canvasEnableSwitch makes the
    /// group take input (interactable, blocksRaycasts) on a fade-in and stop on a fade-out.
    /// </summary>
    public static void Begin(GameObject target, bool isFadeOut, float duration, bool canvasEnableSwitch = false, Action onFinishedFadein = null)
    {
        var group = target.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = target.AddComponent<CanvasGroup>();
        }
        // A finished fader is disabled and waits for its removal, so a new one takes its place.
        var fader = target.GetComponent<CanvasFader>();
        if (fader == null || !fader.enabled)
        {
            fader = target.AddComponent<CanvasFader>();
        }
        fader._group = group;
        fader._isFadeOut = isFadeOut;
        fader._duration = duration;
        fader._time = 0;
        fader._onFinished = onFinishedFadein;

        group.alpha = isFadeOut ? 1 : 0;
        if (canvasEnableSwitch)
        {
            group.interactable = !isFadeOut;
            group.blocksRaycasts = !isFadeOut;
        }
        if (duration <= 0)
        {
            fader.Finish();
        }
    }

    void Update()
    {
        _time += Time.deltaTime;
        if (_time < _duration)
        {
            var rate = _time / _duration;
            _group.alpha = _isFadeOut ? 1 - rate : rate;
            return;
        }
        Finish();
    }

    private void Finish()
    {
        _group.alpha = _isFadeOut ? 0 : 1;
        enabled = false;
        Destroy(this);
        if (_onFinished != null)
        {
            _onFinished();
        }
    }
}
