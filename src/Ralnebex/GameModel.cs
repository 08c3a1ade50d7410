/*
 * Persistent singleton that serves lookups built from the character and food master data, one of
 * them combined with save data. The favorite-food and NG maps are built on first read and cached.
 * The revisit and id lists are rebuilt on every read. Awake must run before the properties that
 * read _json and _save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Ralnebex;
using Ralnebex.Json;
using Ralnebex.SaveData;

namespace Ralnebex
{
    public class GameModel : global::SingletonMonoBehaviour<GameModel>
    {
        public GameObject m_TAP_URL;

        private Ralnebex.Json.JsonManager _json;
        private Ralnebex.SaveData.SaveManager _save;

        public void ShowTAP_URL()
        {
            // Spawns an unparented copy of m_TAP_URL at the prefab's own position with no
            // rotation.
            Instantiate(m_TAP_URL, m_TAP_URL.transform.position, Quaternion.identity);
        }

        protected override void Awake()
        {
            DontDestroyOnLoad(gameObject);
            _json = JsonManager.Instance;
            _save = SaveManager.Instance;
        }

        public Dictionary<int, List<int>> GuestIdGroupByFavoriteFoodId
        {
            get
            {
                // Built once on first read and cached after that.
                if (_guestIdGroupbyFoodIds == null) SetGuestIdGroupByFavoriteFoodId();
                return _guestIdGroupbyFoodIds;
            }
        }

        private void SetGuestIdGroupByFavoriteFoodId()
        {
            var json = JsonManager.Instance;
            _guestIdGroupbyFoodIds = new Dictionary<int, List<int>>();
            foreach (var foodId in json.Foods.Keys)
            {
                // Every food id gets a list, empty when no character has it as a favorite. A
                // character with several favorites appears in each of their lists.
                _guestIdGroupbyFoodIds[foodId] = json.Characters.Where(pair => pair.Value.favorite_food_ids.Contains(foodId)).Select(pair => pair.Key).ToList();
            }
        }

        public Dictionary<int, List<int>> NgGuestIdGroupByGuestId
        {
            get
            {
                if (ngGuestIdGroupbyGuestId == null) SetNgGuestIdGroupByGuestId();
                return ngGuestIdGroupbyGuestId;
            }
        }

        private void SetNgGuestIdGroupByGuestId()
        {
            var newNgGuestIdGroupbyGuestId = new Dictionary<int, List<int>>();
            foreach (var pair in _json.Characters)
            {
                // Each entry refers to that character's own ng_character_ids list.
                newNgGuestIdGroupbyGuestId[pair.Key] = pair.Value.ng_character_ids;
            }
            // The map is filled in a local variable and published only once it is complete.
            ngGuestIdGroupbyGuestId = newNgGuestIdGroupbyGuestId;
        }

        public List<int> NoRevisitGuestIds
        {
            get
            {
                // Characters without advise_revisit_flag whose saved guest is completed.
                // Characters missing from the save are left out.
                return _json.Characters.Where(p => !p.Value.advise_revisit_flag).Select(p => p.Key).Where(id => _save.Guests.ContainsKey(id) ? _save.Guests[id].isCompleted : false).ToList();
            }
        }

        private Dictionary<int, List<int>> _guestIdGroupbyFoodIds;
        private Dictionary<int, List<int>> ngGuestIdGroupbyGuestId;

        public List<int> GuestIds
        {
            get
            {
                // A new list of every character id is made on each read.
                return _json.Characters.Keys.ToList();
            }
        }




    }
}
