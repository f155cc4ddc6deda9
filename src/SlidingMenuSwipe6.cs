/*
 * Drives a level-select strip that the player drags sideways and taps to load a level. Update
 * raycasts each touch from ControlsCam: a new touch closes the menu, loads the scene whose build
 * index matches the tapped photo's position in LevelPhotosColl, or marks that finger for dragging.
 * While that finger moves, the strip's transform follows it. When the finger lifts past either end
 * of the range from 0 to 27, MovePosition eases it back to that end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

#region Sliding Menu Swipe
//  Sliding Menu Swipe
public class SlidingMenuSwipe6 : MonoBehaviour
{
    public GameObject ThisMenu;
    public Collider ThisMenuCloseButtColl;

    public GameObject PauseMenu;

    public AudioSource AudioSound;
    public AudioClip ButtonSoundClip;
    public AudioClip MenuSoundClip;

    public Camera ControlsCam;

    private Transform MenuSlider;
    public Collider[] LevelPhotosColl;

    private int ArrayLength = 0;

    private int FingerID = -1;
	
    // Use this for initialization
    void Start()
    {
        ArrayLength = LevelPhotosColl.Length;

        MenuSlider = transform;
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            Ray raycast = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit raycastHit;

            if (Physics.Raycast(raycast, out raycastHit, 10))
            {
                if (touch.phase==TouchPhase.Began)
                {
                    // A new touch cancels any ease-back still running, so the drag does not fight
                    // it.
                    StopAllCoroutines();
                    
                    if (raycastHit.collider==ThisMenuCloseButtColl)
                    {
                        ThisMenu.SetActive(false);
                    }
                    else
                    {
                        FingerID = touch.fingerId;

                        // Photo j loads build index j, so LevelPhotosColl must follow the build
                        // order.
                        for (int j = 0; j < ArrayLength; j++)
                        {
                            if (raycastHit.collider==LevelPhotosColl[j])
                            {
                                SceneManager.LoadScene(j);
                            }
                        }
                    }
                }

                // Drags count only on frames where the ray still hits a collider within 10 units.
                if (touch.phase==TouchPhase.Moved)
                {
                    if (FingerID==touch.fingerId)
                    {    
                        Vector2 newStartPosition = MenuSlider.position;
                        // The strip moves against the finger by twice deltaPosition.x times
                        // Time.deltaTime*0.3; for example 10 pixels at 0.02 s moves it 0.12 units
                        // left.
                        newStartPosition.x -= (touch.deltaPosition.x+touch.deltaPosition.x) * (Time.deltaTime*0.3f);
                        
                        MenuSlider.position = newStartPosition;
                    }
                }
            }

            if (touch.phase==TouchPhase.Ended || touch.phase==TouchPhase.Canceled)
            {
                if (FingerID==touch.fingerId)
                {
                    // Between 0 and 27 the strip stays where it was released.
                    if (MenuSlider.position.x < 0)
                    {
                        StartCoroutine(MovePosition(0));
                    }
                    else if (MenuSlider.position.x > 27)
                    {
                        StartCoroutine(MovePosition(27));
                    }
                }
            }
        }
    }

    IEnumerator MovePosition(float TargetXPos)
    {
        Vector3 TargetPosition;
	
        do
        {
            TargetPosition = MenuSlider.position;
            
            TargetPosition.x = Mathf.Lerp(TargetPosition.x, TargetXPos, (Time.deltaTime*3));
            
            // Only targets 0 and 27 get the 0.03 snap; without it, Lerp would never reach the
            // exact value the loop waits for.
            if (TargetXPos==0)
            {
                if (TargetPosition.x>TargetXPos-0.03)
                {
                    TargetPosition.x = 0;
                }
            }
            else if (TargetXPos==27)
            {
                if (TargetPosition.x<TargetXPos+0.03f)
                {
                    TargetPosition.x = TargetXPos;
                }
            } 
            MenuSlider.position = TargetPosition;
            
            yield return null;
        }
        while (MenuSlider.position.x != TargetXPos);
    }
}
#endregion
