/*
 * Debug screen handlers that rebuild the save data into set story states through DebugDBDAO and
 * then persist it. Start fills the character dropdown from JsonManager and caches the character
 * table in charas. Every button handler reads that table, so the buttons work only after Start has
 * run. Each handler plays a sound and logs progress to the on-screen text. It then clears the seat
 * data and the character records it is about to rewrite, writes the new flags and ends with
 * SaveManager.Save(false). Clearing first matters because DebugDBDAO adds records with
 * Dictionary.Add, which throws on an existing id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Ralnebex.SaveData;
using Ralnebex.Json;

public class DebugUIController : MonoBehaviour
{
    private const string DEBUG_SCENEFILE = "Debug";
    [SerializeField] private Text debugLogText = null;
    [SerializeField] private Dropdown targetCharaDropdown = null;
    /// <summary>
    /// Set by SetDependencySwitch. When true, ReleaseCharacterFlag also writes the target's
    /// prerequisite characters as already consulted.
    /// </summary>
    private bool shouldSolveDependency = false;
    /// <summary>
    /// Holds a dropdown index, which the handlers use directly as a key into charas.
    /// </summary>
    private int targetCharaId = 0;
    private Dictionary<int, Ralnebex.Json.Entity.Character> charas;

    // Use this for initialization
    void Start()
    {
        charas = SingletonMonoBehaviour<JsonManager>.Instance.Characters;
        foreach(KeyValuePair<int, Ralnebex.Json.Entity.Character> chara in charas)
        {
            // Options follow the enumeration order of the character dictionary.
            targetCharaDropdown.options.Add(new Dropdown.OptionData { text = chara.Value.name });
        }
        targetCharaDropdown.RefreshShownValue();
        // The initial selection's index becomes targetCharaId and is later looked up as a charas
        // key.
        targetCharaId = targetCharaDropdown.value;
    }

    public void SetDependencySwitch(bool value)
    {
        shouldSolveDependency = value;
    }

    public void SetTargetCharaId(int charaId)
    {
        targetCharaId = charaId;
    }

    /// <summary>
    /// 全データ削除
    /// </summary>
    public void RemoveAllUserData()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        Debug.Log("全データ削除");

        // Removes every PlayerPrefs key, including the seat key DebugDBDAO deletes on its own, and
        // then quits the application.
        PlayerPrefs.DeleteAll();

        // ゲーム終了
        Application.Quit();
    }

    /// <summary>
    /// 全解禁
    /// </summary>
    public void ReleaseAllFlags()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        UpdateLogText("== 全解禁開始 ==");
        ReleaseAllFlagsTypeSelect(ReleaseAllFlagsType.All);
        UpdateLogText("== 全解禁終了 ==");
    }
    
    /// <summary>
    /// 「全体エンディング直前まですべてを解禁する」
    /// </summary>
    public void ReleaseAllFlagsBeforeEnding()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        UpdateLogText("== 全体エンディング直前まで解禁開始 ==");
        ReleaseAllFlagsTypeSelect(ReleaseAllFlagsType.EndingBefore);
        UpdateLogText("== 全体エンディング直前まで解禁終了 ==");
    }

    /// <summary>
    /// タイトルへ戻る
    /// </summary>
    public void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);

        // Destroys the object found by the exact name "StaticSystem(Clone)" before loading the
        // Title scene.
        Destroy(GameObject.Find("StaticSystem(Clone)"));
        SceneManager.LoadScene("Title");
    }

    /// <summary>
    /// 解禁ボタン
    /// 選択したキャラの次の相談まで解禁
    /// </summary>
    public void ReleaseCharacterFlag()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        UpdateLogText("== 解禁開始 ==");

        // ------------
        // セーブ情報　削除
        // ------------
        // 現在のキャラ削除
        DebugDBDAO.DeleteCharaData(targetCharaId);
        // 座席データ削除
        DebugDBDAO.DeleteCurrentSeatData();
        // 料理の解禁
        DebugDBDAO.ReleaseAllFoods();

        // ------------
        // 解錠
        // ------------
        Ralnebex.Json.Entity.Character targetCharaData = charas[targetCharaId];
        // Each prerequisite is deleted and re-added as already consulted. Skipping targetCharaId
        // keeps the target from being marked finished before it is set up as pending below.
        if (shouldSolveDependency)
        {
            //前提としている偏食キャラを解禁
            List<int> conflictCharaIds = targetCharaData.ending_flag_character_id;
            foreach (int id in conflictCharaIds)
            {
                //前提としているキャラに対しては、条件を満たしている（相談を受けた後）として解禁ステートにする。
                //ただし、自分を前提としているキャラはあった場合に解禁してしまうのは反則なので「今設定しているキャラと異なるキャラ」だけ。
                if (id != targetCharaId)
                {
                    Ralnebex.Json.Entity.Character conflictCharaData = charas[id];
                    DebugDBDAO.DeleteCharaData(id);
                    SetCharaFlag(id, conflictCharaData, true);
                }
            }
        }

        // Written last and with false, so the target gets the pending consultation balloon and the
        // middle seat slot. It may also delete and re-add the character its last guchi brings in.
        SetCharaFlag(targetCharaId, targetCharaData, false);

        DebugDBDAO.ReleaseAllFoods();
        // Served foods become the target's favourites, with a full serving timer.
        DebugDBDAO.SetOden(targetCharaData.favorite_food_ids);
        SingletonMonoBehaviour<Ralnebex.SaveData.SaveManager>.Instance.Save(false);

        UpdateLogText("== 解禁終了 ==");
    }

    /// <summary>
    /// デラックス解禁ボタン
    /// </summary>
    public void DexDebugButton()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        UpdateLogText("== 解禁開始 ==");
        UpdateLogText("デラックスを「帰りの一言」直前まで解禁");

        // Fixed character 3 with guchies unlocked up to id 22. No balloon or seat is passed, so
        // both stay at their -1 defaults.
        int charaId = 3;
        int targetGuchiId = 22;
        // セーブ情報　削除
        // 現在のキャラ削除
        DebugDBDAO.DeleteCharaData(charaId);
        // 座席データ削除
        DebugDBDAO.DeleteCurrentSeatData();
        // 料理の解禁
        DebugDBDAO.ReleaseAllFoods();
        // 攻略データ取得
        Ralnebex.Json.Entity.Character charaData = charas[charaId];

        // 愚痴解禁
        DebugDBDAO.SetUnlimitedGuchiDebug(charaId, targetGuchiId);
        // 料理の解禁
        DebugDBDAO.ReleaseAllFoods();
        DebugDBDAO.SetOden(charaData.favorite_food_ids);
        // デバッグ用　お金の設定
        DebugDBDAO.SetMoney(300000);

        SingletonMonoBehaviour<Ralnebex.SaveData.SaveManager>.Instance.Save(false);

        UpdateLogText("== 解禁終了 ==");
    }

    /// <summary>
    /// 「帰りの一言」直前が2人居る状態にするボタン
    /// </summary>
    public void TwoExitEventDebugButton()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        UpdateLogText("== 解禁開始 ==");
        UpdateLogText("「帰りの一言」イベント直前が2人居る状態に解禁");

        // セーブ情報　削除
        // 座席データ削除
        DebugDBDAO.DeleteCurrentSeatData();
        // 料理の解禁
        DebugDBDAO.ReleaseAllFoods();
        // デバッグ用　お金の設定
        DebugDBDAO.SetMoney(300000);

        // Parallel arrays read at the same index i, so all four must keep the same length. Entry i
        // gives the character, its last unlocked guchi, its balloon guchi and its seat. Character
        // 7 sits at seat 0 and character 8 at seat 2, leaving the middle seat empty.
        int[] charaIds = { 7, 8 };
        int[] targetGuchiIds = { 25, 33 };
        int[] popGuchiIds = { 26, 34 };
        int[] seatIndexs = { 0, 2 };

        // Each SetOden call replaces the served foods, so after the loop they are the favourites
        // of the last character, 8.
        for (int i = 0; i < charaIds.Count(); i++)
        {
            // 同キャラ削除
            DebugDBDAO.DeleteCharaData(charaIds[i]);
            // 攻略データ取得
            Ralnebex.Json.Entity.Character charaData = charas[charaIds[i]];
            // 愚痴解禁
            DebugDBDAO.SetUnlimitedGuchiDebug(charaIds[i], targetGuchiIds[i], popGuchiIds[i], seatIndexs[i]);
            // 料理の解禁
            DebugDBDAO.SetOden(charaData.favorite_food_ids);
        }

        SingletonMonoBehaviour<Ralnebex.SaveData.SaveManager>.Instance.Save(false);

        UpdateLogText("== 解禁終了 ==");
    }

    /// <summary>
    /// 「帰りの一言」直前が3人居る状態にするボタン
    /// </summary>
    public void ThreeExitEventDebugButton()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        UpdateLogText("== 解禁開始 ==");
        UpdateLogText("「帰りの一言」イベント直前が3人居る状態に解禁");

        // セーブ情報　削除
        // 座席データ削除
        DebugDBDAO.DeleteCurrentSeatData();
        // 料理の解禁
        DebugDBDAO.ReleaseAllFoods();
        // デバッグ用　お金の設定
        DebugDBDAO.SetMoney(300000);

        // Same parallel layout, with characters 7, 6 and 8 in seats 0, 1 and 2. Characters 7 and 6
        // share guchi ids 25 and 26.
        int[] charaIds = { 7,6,8 };
        int[] targetGuchiIds = { 25,25, 33 };
        int[] popGuchiIds = { 26,26, 34 };
        int[] seatIndexs = {0,1,2};

        // After the loop the served foods are character 8's favourites, since each SetOden
        // replaces the previous set.
        for(int i=0; i<charaIds.Count(); i++)
        {
            // 同キャラ削除
            DebugDBDAO.DeleteCharaData(charaIds[i]);
            // 攻略データ取得
            Ralnebex.Json.Entity.Character charaData = charas[charaIds[i]];
            // 愚痴解禁
            DebugDBDAO.SetUnlimitedGuchiDebug(charaIds[i], targetGuchiIds[i], popGuchiIds[i], seatIndexs[i]);
            // 料理の解禁
            DebugDBDAO.SetOden(charaData.favorite_food_ids);
        }

        SingletonMonoBehaviour<Ralnebex.SaveData.SaveManager>.Instance.Save(false);

        UpdateLogText("== 解禁終了 ==");
    }

    
    /// <summary>
    /// 各エンディング直前ボタン
    /// </summary>
    public void ThreeEndingDebugButton()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);
        UpdateLogText("== 解禁開始 ==");
        UpdateLogText("個別エンディング直前が3人居る状態に解禁");

        // セーブ情報　削除
        // 座席データ削除
        DebugDBDAO.DeleteCurrentSeatData();
        // 料理の解禁
        DebugDBDAO.ReleaseAllFoods();
        // デバッグ用　お金の設定
        DebugDBDAO.SetMoney(300000);

        // Characters 0, 1 and 4 fill seats 0 to 2. After the loop the served foods are character
        // 4's favourites.
        int[] charaIds = { 0 , 1, 4 };
        int[] targetGuchiIds = { 33, 28,28 };
        int[] popGuchiIds = { 34, 29,29 };
        int[] seatIndexs = { 0,1,2 };

        for (int i = 0; i < charaIds.Count(); i++)
        {
            // 同キャラ削除
            DebugDBDAO.DeleteCharaData(charaIds[i]);
            // 攻略データ取得
            Ralnebex.Json.Entity.Character charaData = charas[charaIds[i]];
            // 愚痴解禁
            DebugDBDAO.SetUnlimitedGuchiDebug(charaIds[i], targetGuchiIds[i], popGuchiIds[i], seatIndexs[i]);
            // 料理の解禁
            DebugDBDAO.SetOden(charaData.favorite_food_ids);
        }

        SingletonMonoBehaviour<Ralnebex.SaveData.SaveManager>.Instance.Save(false);

        UpdateLogText("== 解禁終了 ==");
    }

    /// <summary>
    /// キャラの相談フラグをセットする
    /// </summary>
    /// <param name="charaData"></param>
    private void SetCharaFlag(int charaId, Ralnebex.Json.Entity.Character charaData, bool soudanFinished = false)
    {
        // Logs 後 for a finished character and 直前 for a pending one, before the flags are written.
        UpdateLogText(string.Format("Flag Updated: {0}が相談{1}", charaData.name, soudanFinished ? "後" : "直前"));
        DebugDBDAO.SetCharacterFlag(charaId, soudanFinished);
    }

    /// <summary>
    /// Mode for ReleaseAllFlagsTypeSelect: All marks every character finished and sets game clear,
    /// while EndingBefore leaves the first character pending.
    /// </summary>
    enum ReleaseAllFlagsType
    {
        All,
        EndingBefore,
    }

    /// <summary>
    /// 全解禁
    /// </summary>
    private void ReleaseAllFlagsTypeSelect(ReleaseAllFlagsType flagsType)
    {
        // Clears all characters, foods and seat data first, so every SetCharaFlag below adds into
        // empty dictionaries.
        DebugDBDAO.DeleteCharaData();
        DebugDBDAO.DeleteFoodData();
        DebugDBDAO.DeleteCurrentSeatData();

        foreach (KeyValuePair<int, Ralnebex.Json.Entity.Character> chara in charas)
        {
            // First() is the entry charas enumerates first; in EndingBefore it is skipped here and
            // added after the loop with soudanFinished false.
            if(flagsType == ReleaseAllFlagsType.EndingBefore)
            {
                // 一番最初のキャラはスルー
                if(chara.Key == charas.First().Key)
                {
                    continue;
                }
            }

            SetCharaFlag(chara.Key, chara.Value, true);
        }

        // エンディング前までの解錠で最初のキャラのみ相談前にする
        if(flagsType == ReleaseAllFlagsType.EndingBefore)
        {
            KeyValuePair<int, Ralnebex.Json.Entity.Character> firstChara = charas.First();
            // Written after the others so that this character alone is pending. If its last guchi
            // brings in another character, that one is deleted and re-added as finished, the state
            // it already had.
            SetCharaFlag(firstChara.Key, firstChara.Value, false);
        }
        // 全解禁であればゲームクリアにする
        else if(flagsType == ReleaseAllFlagsType.All)
        {
            // Only the All mode sets the game-clear flag.
            DebugDBDAO.SetGameClear();
        }

        DebugDBDAO.ReleaseAllFoods();
        UpdateLogText("おでん図鑑解放終了");
        SingletonMonoBehaviour<Ralnebex.SaveData.SaveManager>.Instance.Save(false);
    }

    /// <summary>
    /// ログを更新する
    /// </summary>
    /// <param name="message"></param>
    private void UpdateLogText(string message)
    {
        // Prepends, so the newest message is on top: logging "A" then "B" leaves "B\nA".
        this.debugLogText.text = message + "\n" + this.debugLogText.text;
    }


}
