/*
 * A slidable level strip. Each child of this object is a level whose children 0, 1 and 2 are the
 * play button, a required-vehicles panel and a done-once icon. The level's name is used both as
 * the scene to load and as the prefix of its PlayerPrefs key. Touching a play button plays its
 * animation and requests an ad, and after the clip length opens that level's panel; LoadNewLevel
 * later loads the chosen scene. Dragging slides the strip, and on release it eases back if it is
 * past either end.
 */
using UnityEngine;
using System.Collections;

public class LevelsMenu6 : MonoBehaviour
{
public Camera ControlsCam;
private Collider[] LevelPlayButtColl;
private Animation[] LevelPlayButtAnim;
private string[] LevelsNames;
private GameObject[] LevelDoneOnceIcon;
private string LevelToLoadName;
private GameObject[] ConnReqdVehiclesMenu;
private bool[] GotAllVehicles;

private Transform LevelMenu;
private int LevelMenuLength = 0;
private int FingerID = -1;

private float SliderMin = 0; 
private float SliderMax = 27; 

void Awake()
{
	LevelMenu = transform;
	LevelMenuLength = LevelMenu.childCount;
	LevelPlayButtColl = new Collider[LevelMenuLength];
	LevelPlayButtAnim = new Animation[LevelMenuLength];
	ConnReqdVehiclesMenu = new GameObject[LevelMenuLength];
	LevelDoneOnceIcon = new GameObject[LevelMenuLength];
	LevelsNames = new string[LevelMenuLength];
	for (int i = 0; i < LevelMenuLength; i++)
	{
	Transform Level = LevelMenu.GetChild(i);
	LevelPlayButtColl[i] = Level.GetChild(0).GetComponent<Collider>();
	LevelPlayButtAnim[i] = LevelPlayButtColl[i].gameObject.GetComponent<Animation>();
	ConnReqdVehiclesMenu[i] = Level.GetChild(1).gameObject;
	LevelDoneOnceIcon[i] = Level.GetChild(2).gameObject;
	LevelsNames[i] = Level.name;
	// A stored 1 under the level name plus "DoneOnce" turns on the icon; any other value leaves
	// the icon as it is in the scene.
	if (PlayerPrefs.GetInt((LevelsNames[i] + "DoneOnce"), 0) == 1)
	{ LevelDoneOnceIcon[i].SetActive(true); }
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
				// Any Began touch that hits a collider becomes the drag finger, even if it hits no
				// play button.
				FingerID = fingerTouch.fingerId;
				for (int p = 0; p < LevelMenuLength; p++)
				{
					if (hit.collider == LevelPlayButtColl[p])
					{
					LevelPlayButtAnim[p].Play();
					LevelToLoadName = LevelsNames[p];
					StartCoroutine(WaitAndLoadLevel(p));
					SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
					break;
					}
				}
			}
			if (fingerTouch.phase == TouchPhase.Moved)
			{
			if (FingerID == fingerTouch.fingerId)
			{
			Vector2 temp = LevelMenu.localPosition;
			// Moves the strip against the finger by twice the delta, scaled by 0.3 times the frame
			// time; for example, a 10-pixel move at deltaTime 0.02 gives (10+10)*0.006 = 0.12
			// units to the left.
			temp.x -= ((fingerTouch.deltaPosition.x + fingerTouch.deltaPosition.x) * (Time.deltaTime * 0.3f));
			LevelMenu.localPosition = temp;
			}
			}
		}
		
		// The release is checked even when the ray hits nothing, so the strip still bounces back
		// after a finger lifts over empty space.
		if (fingerTouch.phase == TouchPhase.Canceled || fingerTouch.phase == TouchPhase.Ended)
		{
		if (FingerID == fingerTouch.fingerId)
		{
			if (LevelMenu.position.x < SliderMin)
			{ StartCoroutine(MovePosition(SliderMin)); }
			else if (LevelMenu.position.x > SliderMax)
			{ StartCoroutine(MovePosition(SliderMax)); }
		}
		}
	}
}

IEnumerator MovePosition(float TargetXPos) 
{
	Vector3 NextPos;
	while (LevelMenu.position.x != TargetXPos)
	{
		NextPos = LevelMenu.position;
		NextPos.x = Mathf.Lerp(NextPos.x, TargetXPos, (Time.deltaTime * 3));
		if (TargetXPos == SliderMin)
		{
		// Lerp alone does not land exactly on the end, so positions within 0.03 of it snap to the
		// end, which also ends the loop.
		if (NextPos.x > -0.03) {NextPos.x = SliderMin;}
		}
		else if (TargetXPos == SliderMax)
		{
		if (NextPos.x < 27.03f) {NextPos.x = SliderMax;}
		}
		LevelMenu.position = NextPos;
		yield return null;
	}
}

IEnumerator WaitAndLoadLevel(int Seq)
{ yield return new WaitForSeconds(LevelPlayButtAnim[Seq].clip.length);
ConnReqdVehiclesMenu[Seq].SetActive(true); }
public void LoadNewLevel()
{
UnityEngine.SceneManagement.SceneManager.LoadScene(LevelToLoadName);
}
}
