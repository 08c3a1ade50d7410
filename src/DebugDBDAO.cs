/*
 * Debug-only writes to the save state held by the SaveManager singleton, built from master data in
 * the JsonManager singleton. SetCharacterFlag and SetUnlimitedGuchiDebug fill in one character's
 * guest record and guchi flags. They may also place a balloon and a seat. Both add records with
 * Dictionary.Add, so the character must first be removed with DeleteCharaData or the call throws.
 * The Delete methods reset characters, foods, seats and balloons, while ReleaseAllFoods, SetOden
 * and SetMoney adjust stock and money. Callers then persist the result with SaveManager.Save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Ralnebex.Json;
using Ralnebex.SaveData;
using Ralnebex.SaveData.Entity;

public class DebugDBDAO : MonoBehaviour
{
    /// <summary>
    /// Level-to-count table written into a guest's catchedCount: level 2 gives 50, level 3 gives
    /// 150 and level 4 gives 300. SetCharacterFlag takes its last key, and SetUnlimitedGuchiDebug
    /// takes level 3.
    /// </summary>
    private static Dictionary<int, int> MinimumGuchiCount = new Dictionary<int, int>()
    {
        {2, 50},
        {3, 150},
        {4, 300},
    };

    /// <summary>
    /// 全ての料理の解禁
    /// </summary>
    public static void ReleaseAllFoods()
    {
        SaveManager saveManager = SingletonMonoBehaviour<SaveManager>.Instance;

        // Every food key in the master data is unlocked, and ids already in ReleasedFoodIds are
        // kept.
        Dictionary<int, Ralnebex.Json.Entity.Food> foods = SingletonMonoBehaviour<JsonManager>.Instance.Foods;
        foreach (KeyValuePair<int, Ralnebex.Json.Entity.Food> item in foods)
        {
            // Adds each food ID once, so calling this twice leaves no duplicates.
            if (!saveManager.ReleasedFoodIds.Contains(item.Key))
            {
                saveManager.ReleasedFoodIds.Add(item.Key);
            }
        }
    }

    /// <summary>
    /// キャラごとの偏食フラグをセットする
    /// </summary>
    /// <param name="charaId">DBのID</param>
    /// <param name="soudanFinished">相談をしたかどうか</param>
    public static void SetCharacterFlag(int charaId, bool soudanFinished = false)
    {
        // キャラの情報を保存
        SingletonMonoBehaviour<SaveManager>.Instance.IsSaveInited = true;
        // The Guests.Add below throws if charaId is already present, which is why callers run
        // DeleteCharaData(charaId) first.
        Dictionary<int, Ralnebex.SaveData.Entity.Guest> guests = SingletonMonoBehaviour<SaveManager>.Instance.Guests;
        // Takes the key the dictionary enumerates last. With this initializer, filled only by
        // adds, that key is 4, so catchedCount becomes 300.
        int knowLevel = MinimumGuchiCount.Keys.Last();
        Ralnebex.SaveData.Entity.Guest tempGuest = new Ralnebex.SaveData.Entity.Guest {
            catchedCount = MinimumGuchiCount[knowLevel],
            isCompleted = soudanFinished,
        };
        guests.Add(charaId, tempGuest);

        // 愚痴のフラグ設定
        Dictionary<int, Dictionary<int, Ralnebex.SaveData.Entity.Guchi>> guchies = SingletonMonoBehaviour<SaveManager>.Instance.Guchies;

        Dictionary<int, Ralnebex.SaveData.Entity.Guchi> addGuchies = new Dictionary<int, Ralnebex.SaveData.Entity.Guchi>();
        // The indexer throws KeyNotFoundException when the master data has no guchi set for
        // charaId.
        Dictionary<int, Ralnebex.Json.Entity.Guchi> targetGuchies = SingletonMonoBehaviour<JsonManager>.Instance.Guchies[charaId];
        // Guchies are visited in dictionary order. When soudanFinished is false, the last one is
        // held back as the pending consultation balloon instead of being stored as caught. For
        // example, with guchies 1 to 10 only 1 to 9 are flagged.
        foreach(var item in targetGuchies)
        {
            // 最後の相談
            if(!soudanFinished && item.Key == targetGuchies.Keys.Last())
            {
                // 出現する愚痴が相談者以外のIDだったら、そのキャラ君を削除し、そのキャラの相談済フラグをtrueに変更する
                if (item.Value.pop_character_id != -1 && item.Value.pop_character_id != charaId)
                {
                    // Removing first lets the recursive call's Guests.Add succeed. The recursion
                    // passes true, so it never reaches this branch again, ends after one level and
                    // does not seat that character.
                    DeleteCharaData(item.Value.pop_character_id);
                    SetCharacterFlag(item.Value.pop_character_id, true);
                }
                // SetBalloon also writes the seat list with this character in the middle slot.
                SetBalloon(charaId, item.Key);
                continue;
            }

            // isReadOnDiary is the inverse of diary_flag, so a guchi without a diary entry counts
            // as already read in the diary; isRead starts false.
            Ralnebex.SaveData.Entity.Guchi tempGuchi = new Ralnebex.SaveData.Entity.Guchi {
                catchedCount = 1,
                isReadOnDiary = !item.Value.diary_flag,
                isRead = false,
            };
            addGuchies.Add(item.Key, tempGuchi);
        }

        // Throws if a guchi set for charaId already exists; DeleteCharaData removes the guest and
        // guchi records together.
        guchies.Add(charaId, addGuchies);

        // 相談前の解禁だったら座らせる
        if (!soudanFinished) {
            // Only the before-consultation case seats the character; characters added as finished
            // prerequisites stay off the seats.
            Debug.Log(charaId + "を中央へ座らせた");
            SingletonMonoBehaviour<SaveManager>.Instance.DebugSaveGuestSeat(charaId);
        }
    }

    /// <summary>
    /// キャラの相談のフラグを入れる
    /// </summary>
    private static void SetBalloon(int guestId, int guchiId)
    {
        // Builds a single balloon at (0,0) with price 10. SaveBalloons gets a fresh list holding
        // only this balloon, whereas AddBalloon passes the saved list with one more.
        Ralnebex.SaveData.Entity.Balloon tempBalloon = new Ralnebex.SaveData.Entity.Balloon
        {
            guestId = guestId,
            guchiId = guchiId,
            price = 10,
            posX = 0f,
            posY = 0f,
        };
        List<Ralnebex.SaveData.Entity.Balloon> balloons = new List<Ralnebex.SaveData.Entity.Balloon>();
        balloons.Add(tempBalloon);
        SingletonMonoBehaviour<SaveManager>.Instance.SaveBalloons(balloons);

        // Three slots, matching GameDef.SEAT_NUM, with -1 at both ends and the guest at index 1.
        SingletonMonoBehaviour<SaveManager>.Instance.SeatGuestIds = new List<int>() { -1,guestId,-1 };
    }

    /// <summary>
    /// 相談ではない、普通の愚痴フラグ
    /// </summary>
    private static void AddBalloon(int guestId, int guchiId)
    {
        Ralnebex.SaveData.Entity.Balloon tempBalloon = new Ralnebex.SaveData.Entity.Balloon
        {
            guestId = guestId,
            guchiId = guchiId,
            price = 10,
            posX = 0f,
            posY = 0f,
        };
        // Reads the saved balloons and appends, so a balloon from another character set up earlier
        // in the same pass stays in the list.
        List<Ralnebex.SaveData.Entity.Balloon> balloons = SingletonMonoBehaviour<SaveManager>.Instance.GetSaveBalloons();
        balloons.Add(tempBalloon);
        SingletonMonoBehaviour<SaveManager>.Instance.SaveBalloons(balloons);
    }

    /// <summary>
    /// デバッグ用　ゲームクリアのフラグを立てる
    /// </summary>
    public static void SetGameClear()
    {
        SingletonMonoBehaviour<SaveManager>.Instance.IsGameClear = true;
    }

    /// <summary>
    /// デバック用　おでんのセット
    /// </summary>
    /// <param name="foodIds"></param>
    public static void SetOden(List<int> foodIds)
    {
        SaveManager saveManager = SingletonMonoBehaviour<SaveManager>.Instance;
        saveManager.ServedFoodIds.Clear();
        // A copy of the caller's list becomes ServedFoodIds, so the next Clear leaves the caller's list alone.
        saveManager.ServedFoodIds = new List<int>(foodIds);
        // Resets the remaining serving time to GameDef.ODEN_MAX, 10800.
        saveManager.ServedFoodsAvailableTime = GameDef.ODEN_MAX;
    }

    /// <summary>
    /// デバック用　銭の設定
    /// </summary>
    public static void SetMoney(int money)
    {
        SaveManager saveManager = SingletonMonoBehaviour<SaveManager>.Instance;
        saveManager.Money = money;
    }

    /// <summary>
    /// そのキャラのデータを削除
    /// </summary>
    public static void DeleteCharaData(int charaId)
    {
        SaveManager saveManager = SingletonMonoBehaviour<SaveManager>.Instance;
        // Guest and guchi records are removed independently; an id with neither leaves the save
        // unchanged.
        if (saveManager.Guests.ContainsKey(charaId)) {
            saveManager.Guests.Remove(charaId);
        }
        if (saveManager.Guchies.ContainsKey(charaId)) {
            saveManager.Guchies.Remove(charaId);
        }
    }

    /// <summary>
    /// 現在の座席と吹き出しのデータを削除
    /// </summary>
    public static void DeleteCurrentSeatData()
    {
        SaveManager saveManager = SingletonMonoBehaviour<SaveManager>.Instance;
        // Clears seat ids, saved balloons and seat state in memory, then removes the stored seat
        // key from PlayerPrefs directly, a persistent change made without Save.
        saveManager.SeatGuestIds = new List<int>();
        saveManager.DeleteBalloons();
        saveManager.ResetSeat();
        PlayerPrefs.DeleteKey(SaveKey.PREF_KEY_SEAT_GUEST_SEATS);
    }

    /// <summary>
    /// キャラのデータを全部削除
    /// </summary>
    public static void DeleteCharaData()
    {
        SaveManager saveManager = SingletonMonoBehaviour<SaveManager>.Instance;
        // Replaces both dictionaries with new empty ones, dropping every character at once. Later
        // SetCharacterFlag calls read the new dictionaries from SaveManager, so none of their Adds
        // meets an existing id.
        saveManager.Guests = new Dictionary<int, Ralnebex.SaveData.Entity.Guest>();
        saveManager.Guchies = new Dictionary<int, Dictionary<int, Ralnebex.SaveData.Entity.Guchi>>();
    }

    /// <summary>
    /// おでん図鑑の解禁フラグを削除
    /// </summary>
    public static void DeleteFoodData()
    {
        // Replaces the list with an empty one; ReleaseAllFoods refills it.
        SingletonMonoBehaviour<SaveManager>.Instance.ReleasedFoodIds = new List<int>();
    }

    /// <summary>
    /// 特定の愚痴までの解禁
    /// </summary>
    /// <param name="charaId">キャラのID</param>
    /// <param name="targetGuchiId">この愚痴IDまで</param>
    public static void SetUnlimitedGuchiDebug(int charaId, int targetGuchiId, int popGuchiId = -1, int seatIndex = -1 )
    {
        // キャラの情報を保存
        SingletonMonoBehaviour<SaveManager>.Instance.IsSaveInited = true;
        Dictionary<int, Ralnebex.SaveData.Entity.Guest> guests = SingletonMonoBehaviour<SaveManager>.Instance.Guests;
        // Level 3 fixes catchedCount at 150, however far the guchies are unlocked.
        int knowLevel = 3;
        Ralnebex.SaveData.Entity.Guest tempGuest = new Ralnebex.SaveData.Entity.Guest
        {
            catchedCount = MinimumGuchiCount[knowLevel],
            isCompleted = false,
        };
        // Same rule as SetCharacterFlag: throws if charaId is still in Guests.
        guests.Add(charaId, tempGuest);

        // 愚痴のフラグ設定
        Dictionary<int, Dictionary<int, Ralnebex.SaveData.Entity.Guchi>> guchies = SingletonMonoBehaviour<SaveManager>.Instance.Guchies;
        Dictionary<int, Ralnebex.SaveData.Entity.Guchi> addGuchies = new Dictionary<int, Ralnebex.SaveData.Entity.Guchi>();
        Dictionary<int, Ralnebex.Json.Entity.Guchi> targetGuchies = SingletonMonoBehaviour<JsonManager>.Instance.Guchies[charaId];
        // Stores guchies in dictionary order up to and including targetGuchiId. With ids 20 to 30
        // and a target of 22, ids 20, 21 and 22 are stored; a target that never appears stores
        // them all.
        foreach (var item in targetGuchies)
        {
            Ralnebex.SaveData.Entity.Guchi tempGuchi = new Ralnebex.SaveData.Entity.Guchi
            {
                catchedCount = 1,
                isReadOnDiary = !item.Value.diary_flag,
                isRead = false,
            };
            addGuchies.Add(item.Key, tempGuchi);

            if (item.Key == targetGuchiId)
            {
                break;
            }
        }

        guchies.Add(charaId, addGuchies);

        // -1 means no balloon. Otherwise the balloon is appended, so several characters set up in
        // one pass can each keep one.
        if(popGuchiId != -1)
        {
            AddBalloon(charaId, popGuchiId);
        }

        // -1 leaves the character unseated; any other value is passed on as the seat index.
        if(seatIndex != -1)
        {
            SingletonMonoBehaviour<SaveManager>.Instance.DebugSaveGuestSeat(charaId, seatIndex);
        }
    }
}
