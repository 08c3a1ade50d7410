/*
 * Drives the page indicator dots and the left and right arrows for a PageScrollRect on the same
 * object, and turns button taps into page moves. Each OnClick method sets the target index, stops
 * any inertial scrolling and calls movePages, which tweens the content and picks one of the
 * changeTo methods. The static PageCount, copied from the inspector value in Start, is read by
 * PageScrollRect for clamping and for finding the last page.
 */
using UnityEngine;
using UnityEngine.UI;


public class PageUIController : MonoBehaviour
{
    [SerializeField]
    public GameObject[] indicators;

    [SerializeField]
    public GameObject[] arrows;

    [SerializeField]
    public Sprite[] sprites;

    public int _pageCount;
    /// <summary>
    /// Static, so every controller and scroll view shares the value last written by any Start.
    /// </summary>
    public static int PageCount;


    PageScrollRect _pageScrollRect;

    // Use this for initialization
    void Start()
    {
        PageCount = _pageCount;
        _pageScrollRect = GetComponent<PageScrollRect>();
    }
    //左端に移動する
    public void OnClickLeft()
    {
        _pageScrollRect.PageIndex = -0;
        _pageScrollRect.StopMovement();
        _pageScrollRect.movePages();
		changeToLeftPageUI ();
    }
    //真ん中に移動する
    public void OnClickMiddle()
    {
        _pageScrollRect.PageIndex = -1;
        _pageScrollRect.StopMovement();
        _pageScrollRect.movePages();
		changeToMiddlePageUI ();
    }
    public void OnClickThird()
    {
        _pageScrollRect.PageIndex = -2;
        _pageScrollRect.StopMovement();
        _pageScrollRect.movePages();
		changeToThirdPageUI ();
    }

    //右端に移動する
    public void OnClickRight()
    {
        _pageScrollRect.PageIndex = -PageCount + 1;
        _pageScrollRect.StopMovement();
        _pageScrollRect.movePages();
		changeToRightPageUI ();
    }
    //左方向に移動する
    public void OnClickLeftArrow()
    {
        // Taps are ignored while a page tween is running.
        if (_pageScrollRect.CanMove == true)
        {
			// Index 0 is the leftmost page, so moving left stops there.
			if (_pageScrollRect.PageIndex < 0)
			{
				_pageScrollRect.PageIndex++;
				changeToRightPageUI ();
			}
            _pageScrollRect.StopMovement();
            _pageScrollRect.movePages();
        }
    }
    //右方向に移動する
    public void OnClickRightArrow()
    {
        if (_pageScrollRect.CanMove == true)
        {
			if (_pageScrollRect.PageIndex  > -PageCount)
			{
				_pageScrollRect.PageIndex--;
				changeToMiddlePageUI ();
			}
			_pageScrollRect.StopMovement();
			_pageScrollRect.movePages();

        }
    }

	/// <summary>
	/// arrows[0] is the left arrow and arrows[1] the right one; on the first page only the right
	/// one shows. sprites[1] marks the current indicator and sprites[0] every other one, so both
	/// arrays need at least two entries.
	/// </summary>
	public void changeToLeftPageUI()
	{
		arrows [0].SetActive (false);
		arrows [1].SetActive (true);

		for (int i = 0;i < indicators.Length;i++)
		{
			if (i == 0)
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [1];
			}
			else
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [0];
			}
		}
	}
	public void changeToMiddlePageUI()
	{
		arrows [0].SetActive (true);
		arrows [1].SetActive (true);

		for (int i = 0;i < indicators.Length;i++)
		{
			if (i == 1)
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [1];
			}
			else
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [0];
			}
		}
	}
	public void changeToThirdPageUI()
	{
		arrows [0].SetActive (true);
		arrows [1].SetActive (true);

		for (int i = 0;i < indicators.Length;i++)
		{
			if (i == 2)
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [1];
			}
			else
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [0];
			}
		}
	}

	/// <summary>
	/// Highlights the last indicator, whatever the count, and hides the right arrow.
	/// </summary>
	public void changeToRightPageUI()
	{
		arrows [0].SetActive (true);
		arrows [1].SetActive (false);

		for (int i = 0;i < indicators.Length;i++)
		{
			if (i == indicators.Length - 1)
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [1];
			}
			else
			{
				indicators [i].GetComponent<Image> ().sprite = sprites [0];
			}
		}
	}

}
