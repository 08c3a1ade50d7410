/*
 * On start, decides whether to show the review window. IsReview must still be true, and the player
 * must have cleared the game or saved at least a fifth of all guchi entries listed in JsonManager.
 */
using Ralnebex.Json;
using Ralnebex.SaveData;
using UnityEngine;


public class ReviewManager : MonoBehaviour
{
    [SerializeField] GameObject _reviewPrefb;

	// Use this for initialization
	void Start () {

        var saveData = SaveManager.Instance;

        if (saveData.IsReview)
        {
            int saveGuchiNum = 0;
            foreach (var saveDict in saveData.Guchies)
            {
                saveGuchiNum += saveDict.Value.Count;
            }

            int dataNum = 0;
            foreach (var dataDict in JsonManager.Instance.Guchies)
            {
                dataNum += dataDict.Value.Count;
            }

            // For example, 12 saved entries out of 60 listed give 0.2, which qualifies.
            var ratio = (float)saveGuchiNum / (float)dataNum;

            if (saveData.IsGameClear || ratio >= 0.2f)
            {
                bool isDisp = false;

                if (!isDisp)
                {
                    // Each qualifying start lowers the count. At 0 or below it is reset to
                    // GameDef.REVEW_COUNT_MAX and the window appears, so the next prompt comes
                    // that many qualifying starts later.
                    var count = --saveData.ReviewCount;

                    if (count <= 0)
                    {
                        saveData.ReviewCount = GameDef.REVEW_COUNT_MAX;

                        // レビュー誘導ウィンドウを表示する
                        Instantiate(_reviewPrefb);
                    }
                }
            }
        }
	}
}
