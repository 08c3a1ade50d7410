/*
 * Dialog that offers a reward video and grants a random incentive once the video was watched.
 * ShowReward starts the video and sets isStarted, after which Update polls GoogleAdsMob each frame
 * until the video finishes, grants the incentive only if the reward flag is set, and destroys the
 * dialog. The back key or the No button closes it at once, and OnClickRewardYes makes its
 * DoCallAD_Jili call and closes it.
 */
using System;
using UnityEngine;
using Ralnebex;
using UnityEngine.UI;

public enum Incentive
{
    Money,
    Guchi,
    SAKE,
    AIDA,
    CYGAME
}

public class RewardPopup : MonoBehaviour
{

    public GameObject _feverMoneyPopupPrefab;

    public GameObject _feverGuchiPopupPrefab;
    

    // 案内が開始したか
    private bool isStarted;

    //広告オブジェクト
    private GoogleAdsMob _googleAdsMob;

    /// <summary>
    /// Holds the first popup to run Start; later ones leave it unchanged.
    /// </summary>
    public static RewardPopup m_Instance;

    public Incentive incentiveKind;

    [NonSerialized]
    public Transform feverLayerTransform;


    // Use this for initialization
    void Start()
    {
        _googleAdsMob = SingletonMonoBehaviour<GoogleAdsMob>.Instance;
        if (!m_Instance)
        {
            m_Instance = this;
        }
    }

    void Update()
    {
        if(Utility.IsDownBackKey())
        {
            OnClickRewardNo();
        }

        if (isStarted)
        {
            if (_googleAdsMob == null)
            {
                // The ad manager is fetched again if the cached reference reads as null.
                _googleAdsMob = SingletonMonoBehaviour<GoogleAdsMob>.Instance;
            }
            if (_googleAdsMob.IsRewardFinished)
            {
                if (_googleAdsMob.IsRewarded)
                {
                    OnCompleteRewardVideo();
                }
                Destroy(gameObject);
            }
        }
    }

    public void OnClickRewardYes()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);

        TalkingDataGA.DoCallAD_Jili();
        Debug.Log("------------------------激励视频");
		Destroy (gameObject);
    }

    /// <summary>
    /// Plays the reward video; Update grants the incentive once it was watched.
    /// </summary>
    public void ShowReward()
    {
        _googleAdsMob.ShowRewardedVideo();
        isStarted = true;
    }

    public void OnClickRewardNo()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Back);
        Destroy(gameObject);
    }

    private void OnCompleteRewardVideo()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Fever);

        // Requires an object named FeverLayer in the scene; the reward popups are created under
        // it.
        feverLayerTransform = GameObject.Find("FeverLayer").transform;
       
        // The int Range excludes its maximum, so this yields 0 or 1: only Money or Guchi is picked
        // here.
        incentiveKind = (Incentive)UnityEngine.Random.Range(0, 2);

        

        // The fever sound plays in any case, but a popup appears only when this flag is set.
        if (CYReceiver.b_GiveReward_ClickButton)
        {  

            switch (incentiveKind)
            {
                case Incentive.Money:
                    // 所持金
                    if (_feverMoneyPopupPrefab != null)
                    {
                        Instantiate(_feverMoneyPopupPrefab, feverLayerTransform);
                    }
                    break;
                case Incentive.Guchi:
                    // べろべろハゲまし
                    if (_feverGuchiPopupPrefab != null)
                    {
                        Instantiate(_feverGuchiPopupPrefab, feverLayerTransform);
                    }
                    break;
            }
        }
    }


}
