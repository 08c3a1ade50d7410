/*
 * Debug-build-only toggle that switches the global time scale between 30x and normal speed and
 * swaps the button sprite to match. Start reads the current Time.timeScale, so the sprite is right
 * even if fast mode was turned on earlier. Touched flips the mode through SetDebugMode, which sets
 * the sprite and the time scale together.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugButton : MonoBehaviour
{
    static float DEBUGMODE_TIMESCALE = 30.0f;
    static float NORMAL_TIMESCALE = 1.0f;

    [SerializeField]
    Sprite _onImage;

    [SerializeField]
    Sprite _offImage;

    // Use this for initialization
    void Awake()
    {
        // Outside debug builds the button deactivates itself before Start or any touch can run.
        gameObject.SetActive(Debug.isDebugBuild);
    }

    void Start()
    {
        if (Mathf.Approximately(Time.timeScale, DEBUGMODE_TIMESCALE))
        {
            gameObject.GetComponent<Image>().sprite = _onImage;
        }
        else
        {
            gameObject.GetComponent<Image>().sprite = _offImage;
        }
    }

    public void Touched()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Select);
        // Approximately avoids an exact float compare; any scale other than about 30 counts as
        // off, so a touch then sets 30.
        if (Mathf.Approximately(Time.timeScale, DEBUGMODE_TIMESCALE))
        {
            SetDebugMode(false);
        }
        else
        {
            SetDebugMode(true);
        }
    }

    void SetDebugMode(bool flg)
    {
        if (flg)
        {
            gameObject.GetComponent<Image>().sprite = _onImage;
            Time.timeScale =  DEBUGMODE_TIMESCALE;
        }
        else
        {
            gameObject.GetComponent<Image>().sprite = _offImage;
            Time.timeScale =  NORMAL_TIMESCALE;

        }
    }
}
