/*
 * Builds one food page per released food id into the ScrollRectSnap content and sets the page
 * count to match. Each frame it compares the snapped page index with the last one seen, plays a
 * page sound when it changes, and shows or hides the previous and next arrows at the ends.
 * ScrollToNextPage and ScrollToPreviousPage move one page from the current index.
 */
using System.Collections.Generic;
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData;
using UnityEngine;
using UnityEngine.UI;

namespace Ralnebex.Scene.Food
{
    [RequireComponent(typeof(ScrollRectSnap))]
    public class FoodContainerController : MonoBehaviour
    {
        [SerializeField] private GameObject odenFramePrefab;
        [SerializeField] private GameObject previousButton;
        [SerializeField] private GameObject nextButton;
        private ScrollRectSnap _snap;
        private int _currentIndex;

        private void Start()
        {
            _snap = GetComponent<ScrollRectSnap>();
            SetupScrollView(_snap);
        }

        private void Update()
        {
            ShowOrHideArrows();
        }

        private void ShowOrHideArrows()
        {
            // _currentIndex is first set in SetupScrollView, so no page sound plays on the first
            // frame.
            if (_currentIndex != _snap.GetCurrentHorizontalIndex())
            {
                // when page flip, play page sound
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Page);
                _currentIndex = _snap.GetCurrentHorizontalIndex();
            }

            // With 3 pages, index 0 hides the previous arrow and index 2 hides the next one, since
            // 2 + 1 >= 3.
            if (_snap.GetCurrentHorizontalIndex() <= 0)
            {
                previousButton.SetActive(false);
            }
            else
            {
                previousButton.SetActive(true);
            }

            if (_snap.GetCurrentHorizontalIndex() + 1 >= _snap.HorizontalPages)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }
        }

        private void SetupScrollView(ScrollRectSnap rect)
        {
            Dictionary<int, Ralnebex.Json.Entity.Food> foods = SingletonMonoBehaviour<JsonManager>.Instance.Foods;
            List<int> releasedFoods = SingletonMonoBehaviour<SaveManager>.Instance.ReleasedFoodIds;
            // Pages follow the order of ReleasedFoodIds. Each id indexes the food master data and
            // picks the sprite.
            foreach (int id in releasedFoods)
            {
                var obj =
                    Instantiate<GameObject>(odenFramePrefab, rect.content.transform, false);
                var odenFrameCnt = obj.GetComponent<OdenFrameController>();
                odenFrameCnt.SetOdenSprite(Utility.GetOdenSprite(id));
                odenFrameCnt.SetTitle(foods[id].name);
                odenFrameCnt.SetDetail(foods[id].detail);
            }

            // The page count is set after the pages exist, so it equals the number of instantiated
            // frames.
            rect.HorizontalPages = releasedFoods.Count;
            _currentIndex = _snap.GetCurrentHorizontalIndex();
        }

        public void ScrollToNextPage()
        {
            // No bounds check is done here; the arrows calling these methods are hidden at the
            // first and last page.
            _snap.SnapHorizontalTo(_snap.GetCurrentHorizontalIndex() + 1);
        }

        public void ScrollToPreviousPage()
        {
            _snap.SnapHorizontalTo(_snap.GetCurrentHorizontalIndex() - 1);
        }
    }
}
