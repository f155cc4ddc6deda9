/*
 * Drives a sideways-sliding level menu on the object it sits on. Each child carries a collider,
 * and tapping the child at index i loads the scene with build index i. Dragging with the finger
 * that began the touch moves the strip, and on release the strip eases back into the 0 to 27 world
 * X range. Enabling the menu plays the current clip and then swaps in the button sound; disabling
 * restores the original clip.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelsMenuBKUP6 : MonoBehaviour
{
    AudioSource AudioSound;
    public AudioClip ButtonSoundClip;
    AudioClip MenuSoundClip;


	public Camera ControlsCam;
    Collider[] LevelPhotosColl;
    int ArrayLength;

	Transform MenuSlider;

	int FingerID = -1;

    void Awake()
    {
		MenuSlider = transform;
		ArrayLength = MenuSlider.childCount;
        LevelPhotosColl = new Collider[ArrayLength];
        for(int i = 0; i < ArrayLength; i++)
        {
            LevelPhotosColl[i] = MenuSlider.GetChild(i).GetComponent<Collider>();
        }

		AudioSound = gameObject.GetComponent<AudioSource>();
		MenuSoundClip = AudioSound.clip;
	}

	// Update is called once per frame
	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			Ray ray = ControlsCam.ScreenPointToRay(touch.position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 10))
			{
				if (touch.phase == TouchPhase.Began)
				{
					// Only a finger whose touch began over a collider can drag, and any later
					// touch that begins takes over.
					FingerID = touch.fingerId;
					for (int levelnum = 0; levelnum < ArrayLength; levelnum++)
					{
						if (hit.collider == LevelPhotosColl[levelnum])
						{
							SceneManager.LoadScene(levelnum);
						}
					}
				}
				else if (touch.phase == TouchPhase.Moved)
				{
					if (FingerID == touch.fingerId)
					{
						Vector2 NewXPos = MenuSlider.localPosition;
						// The drag step is twice the finger's X delta times deltaTime times 0.3.
						// The Vector2 round trip also sets local Z to 0.
						NewXPos.x -= ((touch.deltaPosition.x + touch.deltaPosition.x) * (Time.deltaTime * 0.3f));
						MenuSlider.localPosition = NewXPos;
					}
				}
			}
			// Release is checked outside the raycast, so lifting a finger away from any collider
			// still triggers the snap back.
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				if (FingerID == touch.fingerId)
                {
                    if(MenuSlider.position.x < 0f)
                    {
                        StartCoroutine(MovePosition(0f));
                    }
                    else if(MenuSlider.position.x > 27f)
                    {
                        StartCoroutine(MovePosition(27f));
                    }
                }
			}
		}
	}

    IEnumerator MovePosition(float TargetXPos)
    {
        Vector3 LocalPos;
        // Each frame closes a 3 × deltaTime fraction of the gap. Because Lerp never lands exactly
        // on the target, the snap within 0.03 is what lets this loop end.
        while (MenuSlider.position.x != TargetXPos)
        {
            LocalPos = MenuSlider.position;
            LocalPos.x = Mathf.Lerp(LocalPos.x, TargetXPos, Time.deltaTime * 3f);
            if(TargetXPos == 0f)
            {
                if(LocalPos.x > -0.03)
                {
                    LocalPos.x = 0f;
                }
            }
            else if(TargetXPos == 27f)
            {
                if(LocalPos.x < 27.03f)
                {
                    LocalPos.x = 27f;
                }
            }
            MenuSlider.position = LocalPos;
            yield return null;
        }
    }


    void OnEnable()
    {
		// Awake has already cached AudioSound, so this plays the menu clip before it is replaced.
		AudioSound.Play();
		AudioSound.clip = ButtonSoundClip;
    }

	void OnDisable()
    {
		AudioSound.clip = MenuSoundClip;
	}

}
