/*
 * Gives each MonoBehaviour subclass T one shared instance, cached in a static field and found
 * lazily with FindObjectOfType. Instance logs an error and returns null when none exists.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static T _instance;

    /// <summary>
    /// インスタンスがあるか
    /// </summary>
    public static bool IsInstance()
    {
        // Reads only the cached field and, unlike Instance, does not search the scene.
        return (_instance != null);
    }

    /// <summary>
    /// インスタンス
    /// </summary>
    public static T Instance
    {
        get
        {
            // インスタンスが無いときは作る
            if (_instance == null)
            {
                // 予め存在していないか
                _instance = (T)FindObjectOfType(typeof(T));

                // インスタンスが作られていない
                if (_instance == null)
                {
                    Debug.LogError(typeof(T) + "not initialized.");
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        // すでにインスタンスが存在したら破棄
        if (this != Instance)
        {
            // Destroy(this) removes only this component and leaves its GameObject in place.
            Destroy(this);
            return;
        }

        // ヒエラルキー上で切り替わっても破棄しない
        DontDestroyOnLoad(this);
    }
}
