using UnityEngine;

/// <summary>
/// AllColliders order is fixed: 0-3 steering, 4-6 time of day, 7-8 shadows, 9-10 volume. Each
/// collider's first child is its tick mark, so at least 11 entries are needed.
/// </summary>
public class SettingsMenu6 : MonoBehaviour {
	[HideInInspector] public DayNightController6 DayNightControllerScript;

	public GameObject PauseMenu;
	public Collider[] AllColliders;
	GameObject[] AllTickMarks;
	public Camera ControlsCam;

	AudioSource AudioSound;

	public AudioClip ButtonSoundClip;
	AudioClip MenuSoundClip;

	[HideInInspector] public bool UsingCarNow = true;
	int CurrSteer = 0;		//'CurrSteer' indicates current id number of tickmark active for steering
	int CurrTimeSetting = 0;
	int CurrShadowSetting = 0;
	int CurrVolumeSetting = 0;

	void Awake () {
		int ThisLength = AllColliders.Length;   //find how many colliders we have in the 'AllColliders' array and create a tickmark array with the same length. 
		AllTickMarks = new GameObject[ThisLength];

		//after creating tickmark array, assign specific tickmarks in array as child gameobjects of colliders
		for (int i = 0; i < ThisLength; i++)
        {
			AllTickMarks[i] = AllColliders[i].transform.GetChild(0).gameObject;
		}

		AudioSound = gameObject.GetComponent<AudioSource>();
		// The original clip is kept so OnDisable can restore it after OnEnable swaps in the button
		// sound.
		MenuSoundClip = AudioSound.clip;
	}

	void Update()
    {
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch touch = Input.GetTouch(i);
			Ray ray = ControlsCam.ScreenPointToRay(touch.position);    //from our camera, shooting a ray from the touch we captured
			RaycastHit hit;     //a replica of touchraycast only shooting out of the camera as we touch the screen

			if (Physics.Raycast(ray, out hit, 10))    //shoot the ray and figure out where it is comning in
			{
				if (touch.phase == TouchPhase.Began)
				{
					// There is no break, so every matching entry gets DoWork.
					for (int j = 0; j < AllColliders.Length; j++)
					{
						if (hit.collider == AllColliders[j])
						{
							DoWork(j);
						}
					}
				}
			}
		}
	}

	void DoWork(int SeqNumber)
    {
		if (SeqNumber <= 3)
		{
			AllTickMarks[CurrSteer].SetActive(false);
			AllTickMarks[SeqNumber].SetActive(true);
			CurrSteer = SeqNumber;

			PlayerPrefs.SetInt("SteerID", CurrSteer);
		}

		else if (SeqNumber > 3 && SeqNumber <= 6)
		{
			int PreviousTimeSetting = CurrTimeSetting;
			AllTickMarks[CurrTimeSetting + 4].SetActive(false);
			AllTickMarks[SeqNumber].SetActive(true);
			// Stored as an offset into its group, e.g. collider 5 gives time setting 1.
			CurrTimeSetting = SeqNumber - 4;

			// The old value is passed along with the new one.
			DayNightControllerScript.ChangeTimeSettings(PreviousTimeSetting, CurrTimeSetting);

			PlayerPrefs.SetInt("TimeSettings", CurrTimeSetting);
		}

		else if (SeqNumber == 7 || SeqNumber == 8)
		{
			AllTickMarks[CurrShadowSetting + 7].SetActive(false);
			AllTickMarks[SeqNumber].SetActive(true);
			CurrShadowSetting = SeqNumber - 7;

			if (CurrShadowSetting == 0)
			{
				QualitySettings.shadows = ShadowQuality.Disable;
			}

			else if (CurrShadowSetting == 1)
			{
				QualitySettings.shadows = ShadowQuality.HardOnly;
			}

			PlayerPrefs.SetInt("ShadowSettings", CurrShadowSetting);
		}

		else if (SeqNumber == 9 || SeqNumber == 10)
		{
			AllTickMarks[CurrVolumeSetting + 9].SetActive(false);
			AllTickMarks[SeqNumber].SetActive(true);
			CurrVolumeSetting = SeqNumber - 9;

			// The setting 0 or 1 maps straight to mute or full volume.
			AudioListener.volume = CurrVolumeSetting;

			PlayerPrefs.SetInt("VolumeSettings", CurrVolumeSetting);
		}

		// Saved after every tap so the choices persist without a clean quit.
		PlayerPrefs.Save();
	}

	void OnEnable()
    {
		// Played before the clip swap, so opening uses the menu's own clip.
		AudioSound.Play();

		// Stored values must stay in range (steer 0-3, time 0-2, shadow and volume 0-1) or the
		// tick lookups go out of bounds. The defaults select ticks 6, 8 and 10.
		CurrSteer = PlayerPrefs.GetInt("SteerID", 0);
		CurrTimeSetting = PlayerPrefs.GetInt("TimeSettings", 2);
		CurrShadowSetting = PlayerPrefs.GetInt("ShadowSettings", 1);
		CurrVolumeSetting = PlayerPrefs.GetInt("VolumeSettings", 1);

		AllTickMarks[CurrSteer].SetActive(true);
		AllTickMarks[CurrTimeSetting + 4].SetActive(true);
		AllTickMarks[CurrShadowSetting + 7].SetActive(true);
		AllTickMarks[CurrVolumeSetting + 9].SetActive(true);

		AudioSound.clip = ButtonSoundClip;
	}

    private void OnDisable()
    {
		AudioSound.clip = MenuSoundClip;
    }
}
