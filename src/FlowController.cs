/*
 * Keeps itself across level loads and exposes itself as Instance; PlayMusic loops a clip on this
 * object's AudioSource, which must be attached.
 */
using UnityEngine;

public class FlowController : MonoBehaviour {
	public static FlowController Instance;

	public AudioClip ClickSound;

	public bool LoadGame;
	public int SaveSlot;
	public bool AutoSave;

	private void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void PlayMusic(AudioClip clip) {
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		source.Play();
	}
}
