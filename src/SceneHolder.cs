/*
 * Marked obsolete with a warning only, pointing to UnityEngine.SceneManagement. It holds a
 * GameScene value chosen in the inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

[System.Obsolete("Use UnityEngine.SceneManagement", false)]
public class SceneHolder : MonoBehaviour
{
    public enum GameScene
    {
        Main,
        Purchase,
        Food,
        Guest,
        Diary,
		Setting,
	}

	[SerializeField]
	public GameScene scene = GameScene.Main;

	public void LoadScene ()
	{
	}

	public void LoadMainScene (GameScene scene)
	{
	}

	public void UnLoadScene ()
	{
	}
}
