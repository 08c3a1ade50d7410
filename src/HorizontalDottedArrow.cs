/*
 * Drives the page arrows and dot indicators for the ScrollRectSnap on the same object. Initialize
 * hooks the previous and next buttons to SnapHorizontalTo. When both indicator fields are set, it
 * also creates one toggle per page after the frame ends. Each Update compares the snap's current
 * horizontal page with the page seen last, to play a sound, show or hide the arrows at the ends,
 * and refresh the dots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

[RequireComponent(typeof(ScrollRectSnap))]
public class HorizontalDottedArrow : MonoBehaviour
{
    [SerializeField]
    private GameObject previousButton;
    [SerializeField]
    private GameObject nextButton;
    [SerializeField]
    private GameObject indicatorContainer;
    [SerializeField]
    private GameObject indicatorPrefab;

    // 最終ページのを削除するか
    [SerializeField]
    private bool isLastPageDestroy;
    // 削除したいオブジェクト
    [SerializeField]
    private GameObject destroyTargetObj;

    private ScrollRectSnap _snap;
    private List<Toggle> _indicatorToggles;
    /// <summary>
    /// Holds the page seen on the previous frame, so the page sound plays once per change rather
    /// than on every frame.
    /// </summary>
    private int _currentIndex;

    void Start()
    {
        StartCoroutine(Initialize());
    }

    /// <summary>
    /// The part before the yield runs inside Start, so _snap and _indicatorToggles are set before
    /// the first Update reads them.
    /// </summary>
    IEnumerator Initialize()
    {
        _snap = GetComponent<ScrollRectSnap>();
        _indicatorToggles = new List<Toggle>();

        previousButton.GetComponent<Button>().onClick.AddListener(ScrollToPreviousPage);
        nextButton.GetComponent<Button>().onClick.AddListener(ScrollToNextPage);
        _currentIndex = _snap.GetCurrentHorizontalIndex();

        if (indicatorPrefab != null && indicatorContainer != null)
        {
            yield return new WaitForEndOfFrame();
            InitializeIndicator(_snap.HorizontalPages);
        }
    }

    void Update()
    {
        ShowOrHideArrows();

        if (indicatorContainer != null) { ToggleDotsIndicator(); }
    }

    private void ShowOrHideArrows()
    {
        if (_currentIndex != _snap.GetCurrentHorizontalIndex())
        {
            // 効果音
            SoundManager.Instance.PlaySE(SoundManager.SE.Page);
            _currentIndex = _snap.GetCurrentHorizontalIndex();
        }

        if (_snap.GetCurrentHorizontalIndex() <= 0)
        {
            previousButton.SetActive(false);
        }
        else
        {
            previousButton.SetActive(true);
        }

        // With 3 pages the last index is 2, and 2 + 1 >= 3 hides the next arrow. When
        // isLastPageDestroy is set, destroyTargetObj is destroyed 30 ms later through a UniRx
        // timer.
        if (_snap.GetCurrentHorizontalIndex() + 1 >= _snap.HorizontalPages)
        {
            nextButton.SetActive(false);

            if (isLastPageDestroy)
            {
                Observable.Timer(System.TimeSpan.FromMilliseconds(30))
                .Subscribe(_ =>
                {
                    Destroy(destroyTargetObj);
                });
            }
        }
        else
        {
            nextButton.SetActive(true);
        }
    }

    private void ToggleDotsIndicator()
    {
        int currentIndex = _snap.GetCurrentHorizontalIndex();

        // Every dot is set off on each frame, and only the dot at the current index is made
        // non-interactable. Turning a dot off raises onValueChanged(false), which the listener
        // ignores.
        for (int i = 0; i < _indicatorToggles.Count; i++)
        {
            _indicatorToggles[i].isOn = false;
            _indicatorToggles[i].interactable = (i == currentIndex) ? false : true;
        }
    }

    /// <summary>
    /// Targets out of range, such as -1 or HorizontalPages, are dropped by the bounds check in
    /// SnapHorizontalTo.
    /// </summary>
    private void ScrollToNextPage()
    {
        _snap.SnapHorizontalTo(_snap.GetCurrentHorizontalIndex() + 1);
    }

    private void ScrollToPreviousPage()
    {
        _snap.SnapHorizontalTo(_snap.GetCurrentHorizontalIndex() - 1);
    }

    private void SwitchToPage(int page)
    {
        _snap.SnapHorizontalTo(page);
    }

    private void InitializeIndicator(int pageCount)
    {
        for (int i = 0; i < pageCount; i++)
        {
            GameObject obj = Instantiate(indicatorPrefab);
            Toggle toggle = obj.GetComponent<Toggle>();
            // Copying i into index gives each listener its own page number. Capturing i directly
            // would leave every dot pointing at pageCount after the loop.
            int index = i;

            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SwitchToPage(index);
                }
            });

            obj.transform.SetParent(indicatorContainer.transform, false);
            _indicatorToggles.Add(toggle);
        }
    }
}
