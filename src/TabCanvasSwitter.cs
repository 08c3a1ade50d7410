/*
 * Opens a tab canvas prefab over a shared background canvas and ties the background to the child's
 * events: fading out drops its alpha to 0, and becoming inactive deactivates it. Start must run
 * before OnLoadPrefab, since it looks up BackgroundCanvas.
 */
using UniRx;
using UnityEngine;

public class TabCanvasSwitter : MonoBehaviour
{
	[SerializeField]
	private GameObject _tabCanvasObj;
	[SerializeField]
	private GameObject _canvasPrefab;


	private GameObject _backgroundCanvas;

	// Use this for initialization
	void Start()
	{
		_backgroundCanvas = _tabCanvasObj.transform.Find("BackgroundCanvas").gameObject;


	}

	public void OnLoadPrefab()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE.Select);

		// Reset to visible each time, since an earlier child's fade or disable left it hidden.
		_backgroundCanvas.SetActive(true);
		_backgroundCanvas.GetComponent<CanvasGroup>().alpha = 1;

		var obj = Instantiate(_canvasPrefab, Vector3.zero, Quaternion.identity, _tabCanvasObj.transform);
		var child = obj.GetComponent<TabCanvasChild>();

		// 背景扱いの状態になった時はBackgroundCanvasを非表示にする
		child.OnActiveChanged.Where(x => x == false ).Subscribe(_ => _tabCanvasObj.transform.Find("BackgroundCanvas").gameObject.SetActive(false));
        child.OnFadeoutChanged.Where(x => x == true).Subscribe(_ => _backgroundCanvas.GetComponent<CanvasGroup>().alpha = 0);

    }


}
