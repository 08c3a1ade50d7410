/*
 * Builds the paged guest grid when the scene starts. Guests from the JSON character list are
 * ordered by list_order_no and split into grid pages of gridButtonLimit buttons, with one button
 * per guest. Only guests present in the save data get a picture, gauge, badges and a click
 * handler. That handler marks the guest read, hides the new badge and raises onClick with the
 * guest id. The scroll then snaps to the first page.
 */
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Ralnebex.Scene.Guest
{
    /// <summary>
    /// Subclassed and marked Serializable so that a UnityEvent carrying an int can be set up in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class OnClickEvent : UnityEngine.Events.UnityEvent<int> { }

    [RequireComponent(typeof(ScrollRect))]
    public class GuestContainerController : MonoBehaviour
    {
        [SerializeField] private GameObject guestGridPrefab;
        /// <summary>
        /// Buttons per page. It must be above zero, because the page count divides by it and i %
        /// gridButtonLimit throws on zero.
        /// </summary>
        [SerializeField] private int gridButtonLimit;
        [SerializeField] private GameObject guestButtonPrefab;
        [SerializeField] private OnClickEvent onClick;

        private ScrollRectSnap _scroll;

        private void Start()
        {
            _scroll = GetComponent<ScrollRectSnap>();
            SetupScrollrect();
            _scroll.SnapHorizontalTo(0);
        }

        private void SetupScrollrect()
        {
            JsonManager json = SingletonMonoBehaviour<JsonManager>.Instance;
            Dictionary<int, Ralnebex.Json.Entity.Character> characters = json.Characters;
            
            Dictionary<int, Ralnebex.SaveData.Entity.Guest> save = SingletonMonoBehaviour<SaveManager>.Instance.Guests;
            // Maps each guest id to its list_order_no, then the map is copied to a list for
            // sorting.
            Dictionary<int, int> guestsOrder = new Dictionary<int, int>();
            int guestsCount = characters.Count;

            foreach (var pair in characters)
            {
                guestsOrder.Add(pair.Key, pair.Value.list_order_no);
            }

            List<KeyValuePair<int, int>> guestsSortedList = new List<KeyValuePair<int, int>>(guestsOrder);
            // Ascending by list_order_no: orders 3, 1, 2 come out as 1, 2, 3.
            guestsSortedList.Sort((a, b) => a.Value - b.Value);

            // One page per grid built: 10 guests at 4 per page give 3 pages.
            _scroll.HorizontalPages = (int)Mathf.Ceil(characters.Count / (float)gridButtonLimit);

            // Create pages, fill with buttons
            Transform pageTf = null;
            int i = 0;

            foreach (var idOrder in guestsSortedList)
            {
                // A new page starts at every multiple of the limit: with 4, at guests 0, 4 and 8.
                if (i % gridButtonLimit == 0)
                {
                    pageTf = Instantiate(guestGridPrefab, _scroll.content, false).transform;
                }

                int guestId = idOrder.Key;
                // Every guest takes a slot, locked or not. A locked guest's button is left as the
                // prefab made it, so page breaks do not depend on which guests are unlocked.
                GameObject buttonObj = Instantiate(guestButtonPrefab, pageTf, false);

                // Guest is unlocked - so create button
                if (save.ContainsKey(guestId))
                {
                    GuestButtonController buttonController = buttonObj.GetComponent<GuestButtonController>();
                    PopLevel popLv = save[guestId].GetRegularLevel();

                    buttonController.SetInteractable(true);
                    buttonController.SetCompleteActive(save[guestId].isCompleted);
                    buttonController.SetNewBadgeActive(!save[guestId].isRead);
                    buttonController.SetGaugeImage(Utility.GetGaugeSprite(popLv));
                    buttonController.SetGuestImage(Utility.GetGuestImage(guestId, popLv));

                    int id = guestId;
                    buttonController.AddOnClickListener(() => {
                        // The save record is read, changed and stored again, so the read flag
                        // reaches the save dictionary.
                        Ralnebex.SaveData.Entity.Guest updatedGuest = save[guestId];
                        updatedGuest.isRead = true;
                        save[guestId] = updatedGuest;

                        buttonController.SetNewBadgeActive(false);

                        onClick.Invoke(id);
                    });
                }

                // Counted for locked guests too, so page breaks depend only on the sorted
                // position.
                ++i;
            }
        }

    }
}
