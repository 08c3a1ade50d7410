/*
 * A singleton that plays music on one looping AudioSource and gives each sound effect its own
 * source; Awake creates all of these sources. A play request is dropped while the matching setting
 * in the saved system menu is disabled. StopBGM ignores that setting.
 */
using UnityEngine;
using Ralnebex.SaveData;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    [SerializeField]
    private AudioClip[] ClipBgms = null;

    [SerializeField]
    private AudioClip[] ClipSes = null;

	private AudioSource _sourceBgm = null;
	private AudioSource[] _sourceSes = null;
	private SaveManager _save;

	protected override void Awake ()
	{
		base.Awake();
		_save = SaveManager.Instance;
		_sourceBgm = gameObject.AddComponent<AudioSource>();
		_sourceBgm.loop = true;

		// SE.Count is the last member, so it equals the number of effects; new effects must go
		// before Count.
		_sourceSes = new AudioSource[(int)SE.Count];
		for (int i = 0; i < (int)SE.Count; i++) {
			_sourceSes[i] = gameObject.AddComponent<AudioSource>();
		}
	}

    public enum BGM
    {
        Main,
        EndingNormal,
        EndingGood,
        EndingBad,
        Count
    }

    public enum SE
    {
        Splash,
        Select,
        Back,
        Error,
        Page,

        Balloon1,
        Balloon2,
        Coin,

        NewGuest,
        NewGuchi,
        NewFood,
        GuestLevelUp,

        Fever,
        Register,
        Talk,
        Welcom,

		Count
    }

	public void PlayBGM(BGM index)
	{
		Debug.Log("PlayBGM=" + index);
		if (_save.SystemMenu.isBgmDisabled) {
			return;
		}
		// ClipBgms is indexed by enum value, so its inspector order must match BGM.
		_sourceBgm.clip = ClipBgms [(int)index];
		_sourceBgm.Play ();
	}

	public void StopBGM()
	{
		_sourceBgm.Stop ();
	}

	public void PlaySE(SE index)
	{
		if (_save.SystemMenu.isSeDisabled) {
			return;
		}
		// ClipSes follows the SE order too. PlayOneShot lets repeats of the same effect overlap on
		// its source instead of cutting each other off.
		_sourceSes[(int)index].PlayOneShot (ClipSes [(int)index]);    
    }
}
