/*
 * Fills and drives one guest's detail panel. ShowDetailView stores the guest id and starts a fresh
 * sprite cache. It loads the name, favourite food icons, profile, ending button and three guchi
 * lists from the JSON master data and the save data, then selects tab 1 and activates the panel.
 * Tab, close and ending handlers are bound from the UI, and the ending flow gets
 * OnCallbackEventComplete to run when it finishes. Guest sprites are fetched at most once per
 * PopLevel and kept in guestImages.
 */
#pragma warning disable CS0169

using System.Collections.Generic;
using System.Linq;
using Ralnebex.Json;
using Ralnebex.Json.Entity;
using Ralnebex.Scene.Ending;
using UnityEngine;
using UnityEngine.UI;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;

namespace Ralnebex.Scene.Guest
{
    public class DetailViewController : MonoBehaviour
    {
        [SerializeField] private Image guestImage;
        [SerializeField] private Text guestName;
        [SerializeField] private Image[] foodImages;
        [SerializeField] private Text guestDetail;
        [SerializeField] private GameObject endingButton;
        [SerializeField] private GuchiListController[] guchiLists;
        [SerializeField] private Button[] tabButtons;
        [SerializeField] private GameObject[] tabViews;
        private int _guestId;
        /// <summary>
        /// One slot per PopLevel. GetGuestImage indexes it with the level minus one, so only levels
        /// whose value is 1 to 4 fit.
        /// </summary>
        private Sprite[] guestImages;

        public void ShowDetailView(int id)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
            _guestId = id;
            // Recreated for each opened guest, so sprites cached for the previous guest are never
            // shown.
            guestImages = new Sprite[4];
            InitializeDetail();
            // Tab ids are 1-based; tab 1 is the first entry of tabButtons and tabViews.
            SwitchTab(1);
            gameObject.SetActive(true);
        }

        // CALLED FROM UI INTERFACE
        public void ShowEndingScene()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
            int endingId = SingletonMonoBehaviour<JsonManager>.Instance.Characters[_guestId].ending_id;
            Intent intent = new IntentBuilder()
                    .SetEnding(endingId)
                    .SetFadeIn(true)
                    .SetCallbackComplete(OnCallbackEventComplete)
                    .GetIntent();

            // When the ending finishes, OnCallbackEventComplete restores the banner ad and the
            // main BGM.
            Ending.UIController.ShowEnding(intent);
        }

        // CALLED FROM UI INTERFACE
        public void OnSwitchTab(int tabid)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
            SwitchTab(tabid);
        }
        /// <summary>
        /// Enables every tab button and hides every view, then disables the chosen button and shows
        /// its view, so the selected tab is the one that cannot be pressed. tabId 2 uses index 1 of
        /// both arrays, so the two arrays must be parallel.
        /// </summary>
        private void SwitchTab(int tabId)
        {
            foreach (Button b in tabButtons)
            {
                b.interactable = true;
            }
            foreach (GameObject g in tabViews)
            {
                g.SetActive(false);
            }
            tabButtons[tabId - 1].interactable = false;
            tabViews[tabId - 1].SetActive(true);
        }

        // CALLED FROM UI INTERFACE
        public void CloseDetailView()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);
            gameObject.SetActive(false);
        }

        private void InitializeDetail()
        {
            Ralnebex.SaveData.Entity.Guest guest = SingletonMonoBehaviour<SaveManager>.Instance.Guests[_guestId];
            Character chara = SingletonMonoBehaviour<JsonManager>.Instance.Characters[_guestId];

            // Caches and shows the LV3 sprite; after the food icons, the sprite for the guest's
            // saved regular level replaces it.
            SwitchCharacterSprite(PopLevel.LV3);

            guestName.text = chara.name;
            // The loop length comes from foodImages, so favorite_food_ids needs at least as many
            // entries.
            for (int i = 0; i < foodImages.Length; i++)
            {
                Debug.Log("好きなおでん=" + chara.favorite_food_ids[i]);
                foodImages[i].sprite = Utility.GetFoodSprite(chara.favorite_food_ids[i]);
            }

            SwitchCharacterSprite(guest.GetRegularLevel());

            // The ending button appears only once the guest's event has been shown.
            InitializeDetailTab(chara, guest.isEventShown);
            InitializeGuchiTabs();
        }

        private void SwitchCharacterSprite(PopLevel popLv)
        {
            guestImage.sprite = GetGuestImage(popLv);
            guestImage.SetNativeSize();
        }

        private void InitializeDetailTab(Character chara, bool isEventShown)
        {
            guestDetail.text = chara.profile;
            endingButton.SetActive(isEventShown);
        }

        private void InitializeGuchiTabs()
        {
            Debug.Log("guestId=" + _guestId);

            Dictionary<int, Ralnebex.Json.Entity.Guchi> guchies = SingletonMonoBehaviour<JsonManager>.Instance.Guchies[_guestId];
            Dictionary<int, Ralnebex.SaveData.Entity.Guchi> saves = SingletonMonoBehaviour<SaveManager>.Instance.Guchies[_guestId];
            Dictionary<int, Ralnebex.Json.Entity.Guchi>[] rearrangedGuchies = RearrangeGuchiList(guchies);

            // List i receives category i: 0 light, 1 normal, 2 important. The whole save
            // dictionary goes to every list. Inject only stores data, and each list builds its
            // nodes when its view is enabled.
            for (int i = 0; i < guchiLists.Count(); i++)
            {
                guchiLists[i].Inject(_guestId, rearrangedGuchies[i], saves);
            }
        }

        private Dictionary<int, Ralnebex.Json.Entity.Guchi>[] RearrangeGuchiList(Dictionary<int, Ralnebex.Json.Entity.Guchi> guchies)
        {
            // Splits the guchies by guchi_type into light, normal and important dictionaries that
            // keep the original keys. An entry of any other type lands in none of them.
            Dictionary<int, Ralnebex.Json.Entity.Guchi>[] guchiArray = new Dictionary<int, Ralnebex.Json.Entity.Guchi>[3];
            guchiArray[0] = guchies.Where(p => p.Value.guchi_type == GameDef.GuchiType.LIGHT).ToDictionary(p => p.Key, p => p.Value);
            guchiArray[1] = guchies.Where(p => p.Value.guchi_type == GameDef.GuchiType.NORMAL).ToDictionary(p => p.Key, p => p.Value);
            guchiArray[2] = guchies.Where(p => p.Value.guchi_type == GameDef.GuchiType.IMPORTANT).ToDictionary(p => p.Key, p => p.Value);

            return guchiArray;
        }

        // CALLED FROM UI INTERFACE
        public void OnCallbackEventComplete()
        {
            SingletonMonoBehaviour<GoogleAdsMob>.Instance.ShowBanner();
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SoundManager.BGM.Main);
        }

        private Sprite GetGuestImage(PopLevel lv)
        {
            // Lazy cache: LV3 maps to slot 2. A sprite is loaded on first request and reused
            // afterwards until ShowDetailView replaces the array.
            int popIndex = (int)lv - 1;
            if (guestImages[popIndex] == null)
            {
                guestImages[popIndex] = Utility.GetGuestImage(_guestId, lv);
            }
            return guestImages[popIndex];
        }
    }
}
