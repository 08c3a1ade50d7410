/*
 * Adds up and down arrow buttons to a vertical ScrollRect. Update shows each arrow only while the
 * content is taller than the viewport and is not already at that end. A click tweens the
 * normalized y with iTween by two item heights, and starting a drag stops any running tween.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class VerticalScroll : MonoBehaviour, IBeginDragHandler
{
    const float DIFFPAGE = 2f;
    const float DELTATIME = 0.2f;

    [SerializeField]
    private GameObject upperArrow;     // 上矢印

    [SerializeField]
    private GameObject lowerArrow;     // 下矢印

    private ScrollRect _scroll;                // オブジェクトにアタッチされているスクロールレクト
    private RectTransform _containerRect;      // 背景のRect
    private RectTransform _contentRect;       // アイテムが貼り付いているRect
    private float _contentSize;     // アイテムのサイズ

    private float ContentSize
    {
        get
        {
            // The height of the first child is read once and cached; a height of zero makes the
            // next call read it again.
            if (Mathf.Approximately(_contentSize, 0))
            {
                var item = _scroll.content.GetChild(0);
                if (item != null)
                {
                    _contentSize = item.GetComponent<RectTransform>().sizeDelta.y;
                }
            }
            return _contentSize;
        }
    }

    void Start()
    {
        _scroll = GetComponent<ScrollRect>();
        _containerRect = _scroll.GetComponent<RectTransform>();
        _contentRect = _scroll.content.GetComponent<RectTransform>();

        upperArrow.GetComponent<Button>().onClick.AddListener(ScrollUp);
        lowerArrow.GetComponent<Button>().onClick.AddListener(ScrollDown);
    }

    void Update()
    {
        if (_contentRect.sizeDelta.y > _containerRect.sizeDelta.y)
        {
            upperArrow.SetActive(_scroll.normalizedPosition.y < 1);
            lowerArrow.SetActive(_scroll.normalizedPosition.y > 0);
        }
        else
        {
            upperArrow.SetActive(false);
            lowerArrow.SetActive(false);
        }
    }

    void ScrollUp()
    {
        var diffAbsPosY = -ContentSize * DIFFPAGE;
        StartScroll(diffAbsPosY);
    }

    void ScrollDown()
    {
        var diffAbsPosY = ContentSize * DIFFPAGE;
        StartScroll(diffAbsPosY);
    }

    void StartScroll(float diffAbsPosY)
    {
        // For example, content 1000 high in a 400 viewport leaves 600 to scroll. With items 100
        // high, ScrollDown from local y 0 gives toY = 200, and 200 / 600 = 0.33, so the tween goes
        // to normalized y 1 - 0.33 = 0.67.
        var totalHeight = _contentRect.sizeDelta.y - _containerRect.sizeDelta.y;
        var toY = _contentRect.localPosition.y + diffAbsPosY;
        Debug.Log("VALUE: " + _scroll.normalizedPosition.y + "->" + Mathf.Clamp01(toY / totalHeight));

        // Stopping first keeps an earlier tween from driving MoveRect at the same time.
        iTween.Stop(gameObject);

        iTween.ValueTo(gameObject,
            iTween.Hash(
                "from", _scroll.normalizedPosition.y,
                "to", 1 - Mathf.Clamp01(toY / totalHeight),
                "time", DELTATIME,
                "easeType", iTween.EaseType.easeInOutCubic,
                "onupdate", "MoveRect"));
    }

    /// <summary>
    /// iTween calls this method by name for each tweened value. It writes only y, so the horizontal
    /// position is kept.
    /// </summary>
    void MoveRect(float posY)
    {
        var pos = _scroll.normalizedPosition;
        pos.y = posY;
        _scroll.normalizedPosition = pos;
    }

    // IBeginDragHandler
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        iTween.Stop(gameObject);
    }
}
