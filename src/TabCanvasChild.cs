/*
 * Lets a canvas spawned by TabCanvasSwitter report events through UniRx subjects: OnFadeout emits
 * true and OnDisable emits false.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// フェードインしたら単体で削除されるようにするScript
/// 何かしらボタンが押された後は別のScriptを有効にしている
/// </summary>
public class TabCanvasChild : MonoBehaviour
{
	/// <summary>
	/// OnDisable(ページングされ背景扱いの状態になった時)に呼ばれる
	/// </summary>
	private Subject<bool> _isActiveSubject = new Subject<bool>();
	public IObservable<bool> OnActiveChanged {
		get { return _isActiveSubject; }
	}

    private Subject<bool> _isFadeoutSubject = new Subject<bool>();
    public IObservable<bool> OnFadeoutChanged
    {
        get { return _isFadeoutSubject; }
    }

    /// <summary>
    /// Unity also calls this itself whenever the component is disabled or destroyed, so false can
    /// arrive more than once.
    /// </summary>
    public void OnDisable()
	{
		_isActiveSubject.OnNext(false);
	}

    public void OnFadeout()
    {
        _isFadeoutSubject.OnNext(true);
    }
}
