/*
 * Instantiates the prefab only while SaveManager.IsInstance() is false, then destroys this
 * placeholder GameObject in either case.
 */
using UnityEngine;
using Ralnebex.SaveData;

public class StaticPrefab : MonoBehaviour
{
    [SerializeField]
    private GameObject _prefab;

    private void Awake()
    {
        if (!SaveManager.IsInstance())
        {
            Instantiate(_prefab);
        }
        Destroy(this.gameObject);
    }
}
