/*
 * Debug-build-only button that returns to the title scene; in other builds it deactivates itself
 * in Awake before any click.
 */
using UnityEngine;

namespace Ralnebex.Scene.Setting
{
    public class DebugTitleBackButton :MonoBehaviour
    {
        // Use this for initialization
        void Awake()
        {
            gameObject.SetActive(Debug.isDebugBuild);
        }

        public void OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.SE.Select);
            GameManager.Instance.LoadTitle();
        }
    }
}
