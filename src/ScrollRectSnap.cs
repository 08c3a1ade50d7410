/*
 * Extends ScrollRect so that after a drag or a snap request the content eases to a page. Page
 * positions are evenly spaced normalized values. A page change counts once the content moves
 * swipeWidth of a page spacing away from the side where the drag began. Update lerps
 * normalizedPosition toward _targetPosition while no drag is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnap : ScrollRect
{
    public int HorizontalPages = 3;
    public int VerticalPages = 3;

    [SerializeField]
    private float smooth = 10;
    [SerializeField]
    private float swipeWidth = 0.3f;

    private Vector2 _targetPosition;
    private bool _isDrag;
    private Vector2 _beginDragPosition;

    protected override void Start()
    {
        base.Start();

        // Starting at the content's pivot, for example (0, 1), puts the view at the left and the
        // top before the first snap.
        normalizedPosition = content.GetComponent<RectTransform>().pivot;
        _targetPosition = GetSnapPosition();
    }

    void Update()
    {
        // With smooth at 10 and 60 frames per second, each frame covers about a sixth of the
        // remaining distance.
        if (!_isDrag && normalizedPosition != _targetPosition)
            normalizedPosition = Vector2.Lerp(normalizedPosition, _targetPosition, smooth * Time.deltaTime);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        _beginDragPosition = new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        _isDrag = true;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        _targetPosition = GetSnapPosition();
        _isDrag = false;
    }

    public void SnapVerticalTo(int page)
    {
        if (page < 0 || page >= VerticalPages)
        {
            return;
        }

        var targetSnapPos = _targetPosition;
        targetSnapPos.y = GetTargetSnapPosition(page, VerticalPages);
        _targetPosition = targetSnapPos;
    }

    public void SnapHorizontalTo(int page)
    {
        if (page < 0 || page >= HorizontalPages)
        {
            return;
        }

        var targetSnapPos = _targetPosition;
        targetSnapPos.x = GetTargetSnapPosition(page, HorizontalPages);
        _targetPosition = targetSnapPos;
    }

    public int GetCurrentVerticalIndex()
    {
        return GetCurrentPageNumber(verticalNormalizedPosition, _beginDragPosition.y, VerticalPages);
    }

    public int GetCurrentHorizontalIndex()
    {
        return GetCurrentPageNumber(horizontalNormalizedPosition, _beginDragPosition.x, HorizontalPages);
    }

    private Vector2 GetSnapPosition()
    {
        Vector2 snapPosition = new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

        if (horizontal && HorizontalPages > 1)
        {
            int horizontalPage = GetCurrentHorizontalIndex();
            snapPosition.x = GetTargetSnapPosition(horizontalPage, HorizontalPages);
        }

        if (vertical && VerticalPages > 1)
        {
            int verticalPage = GetCurrentVerticalIndex();
            snapPosition.y = GetTargetSnapPosition(verticalPage, VerticalPages);
        }

        return snapPosition;
    }

    private float GetTargetSnapPosition(int page, int pages)
    {
        // With 3 pages the targets are 0, 0.5 and 1; page 1 gives 1 / 2 = 0.5.
        return (float)page / ((float)pages - 1f);
    }

    private int GetCurrentPageNumber(float normalizedPosition, float beginDragPosition, int pages)
    {
        float offset = 0;
        // With 3 pages and a drag begun at 0.5, reaching 0.66 gives 1.32 + 0.7 = 2.02, which is
        // page 2. Reaching 0.34 gives 0.68 + 0.3 = 0.98, which is page 0. Outside a drag, the
        // start of the last drag is still used.
        if (beginDragPosition >= normalizedPosition)
            offset = swipeWidth;
        else
            offset = 1f - swipeWidth;
        return Mathf.FloorToInt((normalizedPosition * ((float)pages - 1f) + offset));
    }
}
