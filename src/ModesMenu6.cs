/*
 * A mode select screen. Touching a mode photo plays its animation, and after the clip length opens
 * that mode's levels menu, registers it with the pause menu and hides this screen. The two arrow
 * colliders slide the photo strip to either end. On each enable, if a levels menu was opened it is
 * hidden again; otherwise each mode's progress text is rebuilt from its PlayerPrefs done flags.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class ModesMenu6 : MonoBehaviour
{
public GameObject newHelp3;
public PauseMenu6 PauseMenuScript;
public AudioSource AudioSound;
public AudioClip ButtonSoundClip;
public AudioClip MenuSoundClip;
public Camera ControlsCam;
public Collider[] ModesPhotosColl;
public Animation[] ModesPhotosAnimation;
public GameObject[] ModeLevelMenuObjs;
public TextMeshPro[] ModeLevelsProgressTexts;
private string[][] ModeLevelsNamesArrays;
private int[] EachModeTotalLevels;
private int LevelsMenuToOpenSeq;

private bool GoneToLevelsMenu = false;
private int ModePhotoCollsLength = 0;

public Transform ModeMenuToSlide;
public Collider LeftArrowColl;
public Collider RightArrowColl;
private float SliderMin = 0;
private float SliderMax = 22;

void Awake()
{
	ModePhotoCollsLength = ModesPhotosColl.Length;
	// Keys are built once from the child names of each levels menu, using the same "DoneOnce"
	// suffix that LevelsMenu6 reads.
	ModeLevelsNamesArrays = new string[ModePhotoCollsLength][];
	EachModeTotalLevels = new int[ModePhotoCollsLength];
	for (int i = 0; i < ModePhotoCollsLength; i++)
	{
	Transform ModeLevelMenuObjT = ModeLevelMenuObjs[i].transform;
	EachModeTotalLevels[i] = ModeLevelMenuObjT.childCount;
	ModeLevelsNamesArrays[i] = new string[EachModeTotalLevels[i]];
	for (int j = 0; j < EachModeTotalLevels[i]; j++)
	{
	ModeLevelsNamesArrays[i][j] = ModeLevelMenuObjT.GetChild(j).name + "DoneOnce";
	}
	}
}

void Update()
{
		for (int i = 0; i < Input.touchCount; i++) 
		{
		Touch fingerTouch = Input.GetTouch(i);
		Ray ray = ControlsCam.ScreenPointToRay(fingerTouch.position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10))
		{
		if (fingerTouch.phase == TouchPhase.Began)
		{
			if (hit.collider == LeftArrowColl)
			{
				// Stops any slide still running so that two MovePosition loops never compete for
				// the position.
				StopAllCoroutines();
				StartCoroutine(MovePosition(SliderMin));
			}
			else if (hit.collider == RightArrowColl)
			{
				StopAllCoroutines();
				StartCoroutine(MovePosition(SliderMax));
			}
			else
			{
				for (int p = 0; p < ModePhotoCollsLength; p++)
				{
						if (hit.collider == ModesPhotosColl[p])
						{
						newHelp3.SetActive(false);
						ModesPhotosAnimation[p].Play();
						LevelsMenuToOpenSeq = p;
						// Delays the switch until the photo animation has played.
						Invoke("OpenNewLevelsMenu", ModesPhotosAnimation[p].clip.length);
						break;
						}
				}
			}
		}
		}
		}
}

	
IEnumerator MovePosition(float TargetXPos) 
{
	Vector3 NextPos;
	while (ModeMenuToSlide.position.x != TargetXPos)
	{
		NextPos = ModeMenuToSlide.position;
		// Each frame covers 3 times deltaTime of the remaining gap; for example, at 0.02 s a gap
		// of 22 shrinks by 1.32.
		NextPos.x = Mathf.Lerp(NextPos.x, TargetXPos, (Time.deltaTime * 3));
		ModeMenuToSlide.position = NextPos;
		yield return null;
	}

}

void OnEnable()
{
AudioSound.Play();
AudioSound.clip = ButtonSoundClip;
if (GoneToLevelsMenu)
{ ModeLevelMenuObjs[LevelsMenuToOpenSeq].SetActive(false); }
else if (!GoneToLevelsMenu)
{ CheckLevelsProgress(); }
}
void OnDisable()
{
AudioSound.clip = MenuSoundClip;
// If no levels menu was opened, this hides the menu at the last chosen index, which is 0 until a
// photo is touched.
if (!GoneToLevelsMenu)
{ ModeLevelMenuObjs[LevelsMenuToOpenSeq].SetActive(false); }
}
void OpenNewLevelsMenu()
{
ModeLevelMenuObjs[LevelsMenuToOpenSeq].SetActive(true);
PauseMenuScript.ActiveLevelsMenu = ModeLevelMenuObjs[LevelsMenuToOpenSeq];
GoneToLevelsMenu = true;
	
gameObject.SetActive(false);
}
void CheckLevelsProgress()
{
	for (int i = 0; i < ModePhotoCollsLength; i++)
	{
	int TotalDone = 0;
	for (int j = 0; j < EachModeTotalLevels[i]; j++)
	{
	if (PlayerPrefs.GetInt(ModeLevelsNamesArrays[i][j], 0) == 1)
	{ TotalDone++; }
	}
             // Shows done levels over total levels; for example, 3 / 8 when three of eight have a
             // stored 1.
             ModeLevelsProgressTexts[i].text = "进度: " + TotalDone.ToString() + " / " + EachModeTotalLevels[i].ToString();
        }
}
}
