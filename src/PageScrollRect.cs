/*
 * Horizontal scroll view that snaps to whole pages when a drag ends. Page indexes run from 0 on
 * the left down to -PageCount+1 on the right, because the content moves left to show later pages.
 * OnEndDrag turns the content position into an index, and movePages picks a PageUIController
 * layout and tweens the content to that page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PageScrollRect : ScrollRect
{
    public int PageIndex;
    public bool CanMove = true;
    private float _pageWidth;
    private int _prevPageIndex;

    private PageUIController _pageController;
    private GameObject _sceneHolder;

    protected override void Awake()
    {
        _pageController = GetComponent<PageUIController>();
        base.Awake();

        _sceneHolder = GameObject.Find("SceneHolder");

        // One page step is a cell plus its spacing: a 600-wide cell with 40 spacing gives 640.
        var grid = content.GetComponent<GridLayoutGroup>();
        //　ページ送りする距離
        _pageWidth = grid.cellSize.x + grid.spacing.x;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        StopMovement();
        // The nearest page to the current offset: content at x = -700 with width 640 rounds -1.09
        // to page -1.
        PageIndex = Mathf.RoundToInt(this.content.anchoredPosition.x / _pageWidth);

        if (PageIndex == _prevPageIndex)
        {
            // A drag that did not cross half a page still advances one page if the last pointer
            // movement was at least a pixel; a leftward flick has a negative delta and lowers the
            // index.
            if (Mathf.Abs(eventData.delta.x) >= 1f)
            {
                PageIndex = PageIndex + ((int)Mathf.Sign(eventData.delta.x));
            }
        }
        // A drag past the first or last page stays on that page.
        PageIndex = Mathf.Clamp(PageIndex, -PageUIController.PageCount + 1, 0);

        movePages();

        _prevPageIndex = PageIndex;
    }

    void OnUpdatePos(float pos)
    {
        this.content.anchoredPosition = new Vector2(pos, this.content.anchoredPosition.y);
    }

    public void movePages()
    {
        CanMove = false;

		// Checked in order, so with PageCount 3 page -2 matches the right-page branch before the
		// third-page one.
		if (PageIndex < -PageUIController.PageCount + 1)
        {
        }
		//左が表示してる場合
		else if (PageIndex == 0)
		{
			_pageController.changeToLeftPageUI();
        }
		// 右
		else if(PageIndex == -PageUIController.PageCount + 1)
		{
			_pageController.changeToRightPageUI();
		}
        // 真ん中
		else if (PageIndex == -1)
		{
			_pageController.changeToMiddlePageUI();
		}
        else if (PageIndex == -2)
        {
            _pageController.changeToThirdPageUI();
        }
		else if (PageIndex != 1)
		{
			_pageController.changeToMiddlePageUI();
		}
			
        // Only indexes in the page range animate: page -2 with width 640 tweens x to -1280 over
        // half a second, calling OnUpdatePos each step and finishedAnim, which restores CanMove,
        // at the end.
        if (PageIndex <= 0 && PageIndex > -PageUIController.PageCount) {
            iTween.ValueTo(gameObject, iTween.Hash("from", this.content.anchoredPosition.x, "to", PageIndex * _pageWidth, "delay", 0, "time", 0.5f, "easeType", iTween.EaseType.easeInOutSine, "onupdatetarget", gameObject, "onupdate", "OnUpdatePos", "oncomplete", "finishedAnim", "oncompletetarget", gameObject));
        }

       if (PageIndex == -5 && _sceneHolder.GetComponent<SceneHolder>().scene.ToString() == "Setting")
        {
            Invoke("SetScrollViewActive", 0.5f);
        }
    }

    void SetScrollViewActive()
    {
        Destroy(gameObject);
    }

    void finishedAnim()
    {
        CanMove = true;
    }

}
