/*
 * Saves and applies player options: music and sound-effect toggles, camera drag speed from a
 * slider, and a three-step graphics quality choice. Start reads each PlayerPrefs key and applies
 * the stored value, or writes a default when the key is missing. The button handlers flip the same
 * flags, swap the toggle sprite and save the key again. Music is muted through its volume, while
 * effects are muted by disabling every other AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
	public AudioSource _music;
	public AudioSource[] _sfx;

	public GameObject Music;
	public GameObject SoundEffects;

	public Sprite on;
	public Sprite off;

	public Storeitems file;
	public TouchCamera camera;
	public Slider slider;

	public bool music = true;
	public bool sfx = true;
	int quality;
	public Button[] quality_buttons;

	public GameObject[] water;
	// Use this for initialization
	void Start () {

		if (PlayerPrefs.HasKey ("Music")) {
			// Any positive stored value counts as on, so zero or a negative value keeps the music
			// muted.
			if (PlayerPrefs.GetInt ("Music") > 0) {
				_music.volume = 1;
				music = true;
				Music.GetComponent<Image> ().sprite = on;
				Music.GetComponent<Image> ().SetNativeSize ();
			} else {
				_music.volume = 0;
				music = false;
				Music.GetComponent<Image> ().sprite = off;
				Music.GetComponent<Image> ().SetNativeSize ();
			}
		} else {
			PlayerPrefs.SetInt ("Music", 1);
		}

		// This replaces the array set in the inspector with the sources present when Start runs,
		// so sources created later are never toggled.
		_sfx = FindObjectsOfType<AudioSource> ();

		if (PlayerPrefs.HasKey ("sfx")) {
			if (PlayerPrefs.GetInt ("sfx") > 0) {
				sfx = true;
				SoundEffects.GetComponent<Image> ().sprite = on;
				SoundEffects.GetComponent<Image> ().SetNativeSize ();
			} else {
				for (int i = 0; i < _sfx.Length; i++) {
					// Because the match is by name, any source with the music source's name is
					// also left alone.
					if (_sfx [i] && _sfx [i].name != _music.name) {
						_sfx [i].enabled = false;
					}
				}
				sfx = false;
				SoundEffects.GetComponent<Image> ().sprite = off;
				SoundEffects.GetComponent<Image> ().SetNativeSize ();
			}
		} else {
			PlayerPrefs.SetInt ("sfx", 1);
			for (int i = 0; i < _sfx.Length; i++) {
				if (_sfx [i] && _sfx [i].name != _music.name) {
					_sfx [i].enabled = true;
				}
			}
			sfx = true;
			SoundEffects.GetComponent<Image> ().sprite = on;

		}

		if (PlayerPrefs.HasKey ("MouseSpeed")) {
			slider.value = PlayerPrefs.GetFloat ("MouseSpeed");
			MovementSentivity ();
		} else {
			PlayerPrefs.SetFloat ("MouseSpeed", slider.value);
		}

		// With no saved key, no quality is applied, so the engine's current level and the buttons'
		// states stay as they are.
		if (PlayerPrefs.HasKey ("_Quality")) {
			quality = PlayerPrefs.GetInt ("_Quality");
			_QualitySettings (quality);
		}

	}

	public void musicbtn () {
		if (music) {
			_music.volume = 0;
			music = false;
			PlayerPrefs.SetInt ("Music",0);
			Music.GetComponent<Image> ().sprite = off;
			Music.GetComponent<Image> ().SetNativeSize ();
		} else {
			_music.volume = 1;
			music = true;
			PlayerPrefs.SetInt ("Music", 1);
			Music.GetComponent<Image> ().sprite = on;
			Music.GetComponent<Image> ().SetNativeSize ();
		}
	}

	public void sfxbtn () {
		if (sfx) {
			for (int i = 0; i < _sfx.Length; i++) {
				if (_sfx [i] && _sfx [i].name != _music.name) {
					_sfx [i].enabled = false;
				}
			}
			sfx = false;
			PlayerPrefs.SetInt ("sfx", 0);
			SoundEffects.GetComponent<Image> ().sprite = off;
			SoundEffects.GetComponent<Image> ().SetNativeSize ();
		} else {
			for (int i = 0; i < _sfx.Length; i++) {
				if (_sfx [i] && _sfx [i].name != _music.name) {
					_sfx [i].enabled = true;
				}
			}
			sfx = true;
			PlayerPrefs.SetInt ("sfx", 1);
			SoundEffects.GetComponent<Image> ().sprite = on;
			SoundEffects.GetComponent<Image> ().SetNativeSize ();
		}
	}

	public void FaceBook() {
	}

	public void RateUs() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.farmgame");
	}

	public void likeit() {
	}

	public void MoreFun() {
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}

	/// <summary>
	/// The slider value goes straight into the camera's drag speed and is saved.
	/// </summary>
	public void MovementSentivity() {
		camera.DragSpeed = slider.value;
		PlayerPrefs.SetFloat ("MouseSpeed", slider.value);
	}

	/// <summary>
	/// Every button is enabled again, then the one for the chosen index is disabled so it shows as
	/// selected. For example, 1 keeps engine level 1 and sets low shadows. An index outside 0 to 2
	/// saves nothing.
	/// </summary>
	public void _QualitySettings(int quality) {

		for (int i = 0; i < quality_buttons.Length; i++) {
			quality_buttons[i].interactable = true;
		}

		switch (quality) {

		case 0:
			// Shadow resolution is set after the level change because switching the level applies
			// that level's own shadow setting.
			if (QualitySettings.GetQualityLevel () != 1) {
				QualitySettings.SetQualityLevel (1);
			}
			quality_buttons[0].interactable = false;
			QualitySettings.shadowResolution = UnityEngine.ShadowResolution.Medium;
			PlayerPrefs.SetInt ("_Quality", 0);

			break;

		case 1:
			if (QualitySettings.GetQualityLevel () != 1) {
				QualitySettings.SetQualityLevel (1);
			}
			quality_buttons [1].interactable = false;
			QualitySettings.shadowResolution = UnityEngine.ShadowResolution.Low;
			PlayerPrefs.SetInt ("_Quality", 1);

			break;

		case 2:
			quality_buttons [2].interactable = false;
			// No shadow override follows, so level 0 keeps its own shadow setting.
			QualitySettings.SetQualityLevel (0);
			PlayerPrefs.SetInt ("_Quality", 2);

			break;

		}

	}
}
