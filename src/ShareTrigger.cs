/*
 * Each press plays the select sound and creates a new copy of the SNS canvas prefab with no
 * parent.
 */
using Ralnebex.SnsModal;
using UnityEngine;

public class ShareTrigger : MonoBehaviour
{
    [SerializeField]
    GameObject _snsCanvasPrefab;

    public void OnClickShare()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE.Select);
        Instantiate(_snsCanvasPrefab);
    }
}
