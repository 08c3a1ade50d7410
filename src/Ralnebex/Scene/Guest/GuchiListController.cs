/*
 * Builds the scrolling list of one guchi category for one guest. Inject only stores the guest id,
 * the category's master entries and the guest's save records. The nodes are made in OnEnable,
 * which clears the old children and creates one node per master entry. An entry with a save record
 * gets a full cell whose click plays the exit conversation if there is one, opens the guchi view
 * and marks the entry read. Unsaved entries tied to another guest become lock cells, other unsaved
 * entries get a bare cell, and the stored data is dropped after the build.
 */
#pragma warning disable CS0169

using System.Collections.Generic;
using System.Linq;
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using UnityEngine;
using UnityEngine.UI;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;

namespace Ralnebex.Scene.Guest
{
    [RequireComponent(typeof(ScrollRect))]
    public class GuchiListController : MonoBehaviour
    {
        [SerializeField] private GameObject guchiNodePrefab;
        [SerializeField] private GameObject guchiLockNodePrefab;
        [SerializeField] private GuchiViewController guchiView;
        [SerializeField] private GameObject guestEventReproduction;

        private int _guestId;
        private Dictionary<int, Ralnebex.Json.Entity.Guchi> _guchies;
        private Dictionary<int, Ralnebex.SaveData.Entity.Guchi> _saves;
        private ScrollRect _rect;

        public void Inject(int guestId, Dictionary<int, Ralnebex.Json.Entity.Guchi> guchies, Dictionary<int, Ralnebex.SaveData.Entity.Guchi> saves)
        {
            _guestId = guestId;
            _guchies = guchies;
            _saves = saves;
        }

        /// <summary>
        /// Runs each time the list's tab view is activated. Without injected data it leaves the
        /// existing nodes alone.
        /// </summary>
        private void OnEnable()
        {
            _rect = GetComponent<ScrollRect>();

            if (_guchies != null && _saves != null)
            {
                foreach (Transform child in _rect.content.transform)
                {
                    Destroy(child.gameObject);
                }
                InjectObjects();
            }
        }

        private void InjectObjects()
        {
            string strLockGuchiText = SingletonMonoBehaviour<JsonManager>.Instance.System["GUCHI_LIST_GUEST_LOCK"];

            Dictionary<int, Ralnebex.SaveData.Entity.Guest> guests = SingletonMonoBehaviour<SaveManager>.Instance.Guests;

            GameObject node;
            GuestLockNodeController lockNodeController;

            foreach (var pair in _guchies)
            {
                var json = pair.Value;

                // -1 means the entry is tied to no other guest; any other value turns a missing
                // save record into a lock cell.
                int relatedGuestID = pair.Value.pop_character_id;

                // lock logic
                bool isLocked = (relatedGuestID != -1);

                if (!_saves.ContainsKey(pair.Key))
                {
                    if (isLocked)
                    {
                        node = Instantiate(guchiLockNodePrefab, _rect.content, false);
                        lockNodeController = node.GetComponent<GuestLockNodeController>();
                        int guestId = relatedGuestID;

                        // If that guest is not yet in the save data, -1 is passed, so the lock
                        // cell sprite is chosen without a guest.
                        if (!guests.ContainsKey(guestId))
                        {
                            guestId = -1;
                        }

                        lockNodeController.SetTitle(strLockGuchiText);
                        lockNodeController.SetBackground(Utility.GetLockCellSprite(guestId)); 
                        lockNodeController.SetInteractable(true);
                    }
                    else
                    {
                        // A plain cell left as the prefab made it, with no title, count or click
                        // listener.
                        node = Instantiate(guchiNodePrefab, _rect.content, false);
                    }
                }
                else
                {
                    var data = _saves[pair.Key];

                    node = Instantiate(guchiNodePrefab, _rect.content, false);
                    GuchiNodeController nodeController = node.GetComponent<GuchiNodeController>();
                    // Copied into locals so the click closure keeps this entry's ids.
                    int guestId = _guestId;
                    int guchiId = pair.Key;

                    // The level is taken from the master entry once, at build time; the click uses
                    // it for both the conversation and the tilt sprite.
                    PopLevel popLv = json.GetMaxPopLevel();

                    string title = json.guchi_title;
                    string detail = json.guchi_detail;

                    nodeController.SetCellBackground(Utility.GetCellSprite(json.balloon_type));
                    nodeController.SetCountNumber(data.catchedCount);
                    nodeController.SetInteractable(true);
                    nodeController.SetTitle(title);
                    nodeController.SetNewBadgeActive(!data.isRead);
                    nodeController.AddOnClickListener(() => {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);

                        Dictionary<int, Dictionary<int, Ralnebex.Json.Entity.ExitEvent>> exitEvents = SingletonMonoBehaviour<JsonManager>.Instance.ExitEvents;

                        int exitEventIndex = GameDef.GetExitEvent(guestId, guchiId);

                        // The conversation plays only when an exit event exists for this guest and
                        // guchi; the guchi view opens either way.
                        if (exitEvents.ContainsKey(exitEventIndex))
                        {
                            // The reproduction's parent is activated here because StartExitEvent
                            // itself shows only the event canvas.
                            guestEventReproduction.transform.parent.gameObject.SetActive(true);
                            guestEventReproduction.GetComponent<GuestEventReproduction>().StartExitEvent(guestId, guchiId, popLv);
                        }

                        guchiView.SetCharacterTilt(Ralnebex.Utility.GetGuestTilt(guestId, popLv));
                        guchiView.SetTitle(title);
                        guchiView.SetDetail(detail);
                        guchiView.gameObject.SetActive(true);

                        nodeController.SetNewBadgeActive(false);

                        // Read, change and store again, so the read flag reaches the save
                        // dictionary even when the record is a value type.
                        var savedGuchi = SingletonMonoBehaviour<SaveManager>.Instance.Guchies[guestId][guchiId];
                        savedGuchi.isRead = true;
                        SingletonMonoBehaviour<SaveManager>.Instance.Guchies[guestId][guchiId] = savedGuchi;
                    });
                }
            }
            // Dropping the data means a later OnEnable without a new Inject keeps the current
            // nodes instead of rebuilding them.
            _guchies = null;
            _saves = null;
        }
    }
}
