/*
 * Rewarded-ad button that appears on a timer and hides itself again. UpdateReward, given elapsed
 * time by its caller, shows the button 30 seconds in and then 300 seconds after each showing, and
 * hides it after more than two minutes on screen. Tapping it hides the button and opens the reward
 * dialog on the popup layer; returning to the foreground hides it and requests a video when none
 * is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardButton : MonoBehaviour
{

    [SerializeField]
    private Transform _popupLayer;

    [SerializeField]
    private GameObject _rewardDialogPrefab;

    [SerializeField]
    private Text _detailText;

    private bool _isVisible;
    private bool _isFirstView;

    private float _totalTime = 0;
    private Animator _animator;
    private GameObject _rewardDialog;

    private float _totalViewTime;
    private int _dismissTime;
   

    // Use this for initialization
    void Start()
    {
        _isVisible = false; // DisableButton()で呼ばれるためIsVisible=true時の処理を先に呼ぶ
        _isFirstView = true;
        _animator = GetComponent<Animator>();
        _totalViewTime = 0.0f;
        _detailText.text = Ralnebex.Json.JsonManager.Instance.System["REWARD_MESSAGE_TEXT"];
        DisableButton();
    }

    public void OnAppForeground()
    {

		if (!SingletonMonoBehaviour<GoogleAdsMob>.Instance.IsRewardVideoLoaded())
        {
            DisableButton();
		    SingletonMonoBehaviour<GoogleAdsMob>.Instance.RequestRewardedVideo();
        }
    }
    

    /// <summary>
    /// Only separates the first showing, after 30 seconds, from later ones after 300.
    /// </summary>
    int _nextShowingNumber =1;
    public void UpdateReward(float deltaTime)
    {

        _totalTime += deltaTime;
        if(_totalTime >= 30 && _nextShowingNumber==1)
        {
            EnableBtn();
            _nextShowingNumber++;
        }
        // EnableBtn zeroes _totalTime, so a showing at 30 s is followed by the next at 330 s.
        if (_totalTime >= 300&& _nextShowingNumber!=1)
        {
            EnableBtn();
            _nextShowingNumber++;
        }
            // 2分経ったら非活性化
            if (_totalViewTime > 2 * 60)
            {
                // Runs on every call once the limit passes, since _totalViewTime stops growing
                // until EnableBtn resets it; a showing at 30 s hides just after 150 s.
                DisableBtn();
            }
            else
            {
                _totalViewTime += deltaTime;
            }

           
    }

    /// <summary>
    /// Like EnableBtn, and also marks the button visible and no longer on its first view.
    /// </summary>
    private void EnableButton()
    {
       
        _totalTime = 0f;
        _totalViewTime = 0.0f;
        _isVisible = true;
        _isFirstView = false;
        // Restarts the current animator state from its beginning.
        _animator.Play(_animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
        gameObject.GetComponent<CanvasGroup>().alpha = 1;

        gameObject.GetComponent<Button>().enabled = true;

    }
    private void EnableBtn()
    {
        _totalTime = 0f;
        _totalViewTime = 0.0f;
        _animator.Play(_animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
        gameObject.GetComponent<CanvasGroup>().alpha = 1;
        

        gameObject.GetComponent<Button>().enabled = true;

    }
    private void DisableBtn()
    {
        if (_animator)
        {
            _animator.StopPlayback();
        }
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        

        gameObject.GetComponent<Button>().enabled = false;
    }
    /// <summary>
    /// Like DisableBtn, and also clears _isVisible and calls ResetTotalTime.
    /// </summary>
    private void DisableButton()

    {
        _isVisible = false;
        if (_animator)
        {
            _animator.StopPlayback();
        }
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        

        gameObject.GetComponent<Button>().enabled = false;
        ResetTotalTime();
    }

    private void ResetTotalTime()
    {
    }

    public void OnClickShowRewardDialog()
    {
        Debug.Log("リワードボタンが押下された");
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);

        DisableButton();

        _rewardDialog = Instantiate(_rewardDialogPrefab, _popupLayer);
        _rewardDialog.SetActive(true);
        CanvasFader.Begin(_rewardDialog, false, 0.5f, false);
    }
}
