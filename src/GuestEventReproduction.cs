/*
 * Plays a guest's exit conversation one page at a time. StartExitEvent resets the guest id, guchi
 * id, page index and input lock, sets the guest picture, shows page 0 and fades the event canvas
 * in. Each later NextPageExitEvent call looks up the page dictionary for the guest and guchi pair.
 * It writes the line into the guest or oyaji balloon and fades the other balloon out if it is
 * showing. When the pages run out, input is locked and the canvas fades out with EndExitEvent as
 * its callback, which deactivates the canvas.
 */
using UnityEngine;

using Ralnebex.Json;
using Ralnebex.Json.Entity;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using GuestDef;

/// <summary>
/// 退店イベント再生
/// </summary>
public class GuestEventReproduction : MonoBehaviour
{
    /// <summary>
    /// Passed as the time argument to every CanvasFader.Begin call here, for the canvas and for
    /// both balloons.
    /// </summary>
    public const float CONVERSATION_APPEARANCE_TIME = 0.65f;    // 会話の出現時間

    [SerializeField]
    private GameObject _guestWindowObj;                         // ゲストの吹き出しオブジェクト
    [SerializeField]
    private GameObject _oyajiWindowObj;                         // おやじの吹き出しオブジェクト
    [SerializeField]
    private GameObject _eventCanvas;                            // イベント*UI*のキャンバス

    private int _guestId;           // 客の番号
    private int _guchiId;           // お客エントリーの番号
    private int _pageIndex;         // 現在表示中のページ
    /// <summary>
    /// Set to true once the last page has been passed. While it is true, NextPageExitEvent returns
    /// at once, and only StartExitEvent clears it.
    /// </summary>
    private bool _isExitStart;     // 入力不能判定


    /// <summary>
    /// イベント開始
    /// </summary>
    public void StartExitEvent(int guestId, int guchiId, PopLevel popLv)
    {
        _guestId = guestId;                             // 客IDのセット
        _guchiId = guchiId;                             // 愚痴IDのセット
        _pageIndex = 0;                                 // ページ番号の初期化
        _isExitStart = false;                          // 入力許可

        // Shows the picture for the passed level first; the first page's feel_lv replaces it when
        // NextPageExitEvent runs for page 0.
        ChangeGuestImage(popLv);
        NextPageExitEvent();                            // イベント再生


        // イベントキャンバスの表示
        CanvasFader.Begin(_eventCanvas, false, CONVERSATION_APPEARANCE_TIME, false, null);
    }


    /// <summary>
    /// お客さんの画像を変更
    /// </summary>
    private void ChangeGuestImage(PopLevel popLv)
    {
        Image image = gameObject.GetComponent<Image>();

        image.sprite = Ralnebex.Utility.GetGuestTilt(_guestId, popLv);

        image.SetNativeSize();

        // X comes from GUEST_POSITION_X[1]. Y is the mean of GUEST_POSITION_Y and the sprite's
        // native height, so with 100 and a sprite 400 high the guest sits at y 250.
        gameObject.transform.localPosition = new Vector2(GuestDef.GuestDef.GUEST_POSITION_X[1], (GuestDef.GuestDef.GUEST_POSITION_Y + gameObject.GetComponent<RectTransform>().sizeDelta.y) / 2f);
    }


    /// <summary>
    /// 次の台詞を表示
    /// </summary>
    public void NextPageExitEvent()
    {
        // 入力禁止中は前に進めさせない
        if (_isExitStart)
        {
            return;
        }

        // SEの再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);

        int exitEventIndex = GameDef.GetExitEvent(_guestId, _guchiId);
        // Pages are read by the key _pageIndex, so the dictionary's keys must run 0, 1, 2 and so
        // on up to Count - 1.
        Dictionary<int, Ralnebex.Json.Entity.ExitEvent> exitEventArray = SingletonMonoBehaviour<JsonManager>.Instance.ExitEvents[exitEventIndex];

        // 一番最初は表情セットをする
        if (_pageIndex == 0)
        {
            ChangeGuestImage((PopLevel)exitEventArray[_pageIndex].feel_lv);
        }

        // ページの数を超えたときの処理
        if (_pageIndex >= exitEventArray.Count)
        {
            // Locked before the fade-out starts, so taps during the fade cannot start it again or
            // read past the last page.
            _isExitStart = true;

            CanvasFader.Begin(_eventCanvas, true, CONVERSATION_APPEARANCE_TIME, false, EndExitEvent);
        }
        // 会話再生
        else
        {
            ExitEvent eventData = exitEventArray[_pageIndex];

            switch (eventData.talk_type)
            {
                case TalkType.Guest:
                    {
                        // 文字のセット
                        _guestWindowObj.transform.Find("Text").GetComponent<Text>().text = eventData.talk;
                        // 吹き出しの表示
                        CanvasFader.Begin(_guestWindowObj, false, CONVERSATION_APPEARANCE_TIME, false, null);
                        // Only a balloon that is still visible gets a fade started with true, the
                        // opposite flag of the call that shows a balloon.
                        if (_oyajiWindowObj.GetComponent<CanvasGroup>().alpha != 0)
                        {
                            CanvasFader.Begin(_oyajiWindowObj, true, CONVERSATION_APPEARANCE_TIME, false, null);
                        }
                        break;
                    }
                case TalkType.Oyaji:
                    {
                        if (_guestWindowObj.GetComponent<CanvasGroup>().alpha != 0)
                        {
                            // Same rule as for the guest line: the guest balloon fades only if it
                            // is still visible, and then the oyaji balloon is filled and shown.
                            CanvasFader.Begin(_guestWindowObj, true, CONVERSATION_APPEARANCE_TIME, false, null);
                        }
                        // 文字のセット
                        _oyajiWindowObj.transform.Find("Text").GetComponent<Text>().text = eventData.talk;
                        // 吹き出しの表示
                        CanvasFader.Begin(_oyajiWindowObj, false, CONVERSATION_APPEARANCE_TIME, false, null);
                        break;
                    }
            }

            // 表示中ページを1つ繰り上げておく
            _pageIndex++;
        }
    }


    /// <summary>
    /// イベント再生終了
    /// </summary>
    public void EndExitEvent()
    {
        // Ends the event by deactivating the canvas; nothing here reactivates it, so
        // StartExitEvent relies on the canvas already being active.
        _eventCanvas.SetActive(false);
    }
}
