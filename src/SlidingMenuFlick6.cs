/*
 * Drives a paged photo menu in which a flick moves a camera one step between preset positions.
 * Update raycasts each touch from ControlsCam and, on Began, either closes the menu or remembers
 * which finger started the gesture. When that finger lifts, the sign of its last frame movement
 * picks the previous or next index, and MovePosition eases the camera there. CamAlreadyMoving,
 * CamNextXPos, NewCamNextXPos and AnotherSwipe are shared between Update and the coroutine, so a
 * flick made during a move is queued rather than starting a second coroutine. OnEnable and
 * OnDisable swap audio clips and toggle PauseMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Sliding Menu Flick
// Sliding Menu Flick
public class SlidingMenuFlick6 : MonoBehaviour
{
	public GameObject ThisMenu;
    public Collider ThisMenuCloseButtColl;

    public GameObject PauseMenu;

    public AudioSource AudioSound;
    public AudioClip ButtonSoundClip;
    public AudioClip MenuSoundClip;

    public Camera ControlsCam;
    private Transform ControlsCamT;
    
    public Transform[] ControlsCamXPos;
    public Transform[] VehiclesPhotosT;
   
    public Collider[] VehiclesPhotosColl; 

    /// <summary>
    /// Set from VehiclesPhotosT in Start, but used as the number of camera stops, so
    /// ControlsCamXPos needs at least this many entries.
    /// </summary>
    private int ArrayLength = 0;

    private int CamCurrXPos;
    private int CamNextXPos;
    /// <summary>
    /// -1 means no finger is tracked; it is reset only after a move finishes.
    /// </summary>
    private int FingerID = -1;
    
    private bool CamAlreadyMoving = false;
    private bool AnotherSwipe = false;
    private int NewCamNextXPos = 0;
	
    void Start()
    {
        ArrayLength = VehiclesPhotosT.Length;

        ControlsCamT = ControlsCam.transform;
        
		CamCurrXPos = 0;
    }
	
	void Update()
	{
		for (int i = 0; i < Input.touchCount; ++i)
		{
            Touch touch = Input.GetTouch(i);
            
            Ray raycast = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit raycastHit;
            
			// Only touches whose ray hits a collider within 10 units can start a gesture or press
			// the close button.
			if (Physics.Raycast(raycast, out raycastHit, 10))
			{
                if (touch.phase==TouchPhase.Began)
                {
                    if (raycastHit.collider==ThisMenuCloseButtColl)
                    {
                        ThisMenu.SetActive(false);
                    }
                    else
                    {
                        FingerID=touch.fingerId;
                    }
                }
			}

            // Ending touches are checked even when the ray misses, so a flick can finish off the
            // photos.
            if (touch.phase==TouchPhase.Ended || touch.phase==TouchPhase.Canceled)
            {
                if (FingerID==touch.fingerId)
                {

                    // A rightward flick of more than 5 pixels in the last frame steps back one
                    // index, stopping at 0.
                    if (touch.deltaPosition.x > 5)
                    {
                        if (CamAlreadyMoving == true)
                        {
                            // While moving, the step is counted from the pending target; Update
                            // only changes NewCamNextXPos, so several flicks before the coroutine
                            // reads it add up to one step.
                            if (CamNextXPos!=0)
                            {
                                NewCamNextXPos = CamNextXPos - 1;
                                AnotherSwipe = true;
                            }
                        }
                        else if (CamAlreadyMoving == false)
                        {
                            if (CamCurrXPos!=0)
                            {
                                CamNextXPos = CamCurrXPos - 1;
                                StartCoroutine(MovePosition());
                            }
                        }
                    }
                    // A leftward flick steps forward, stopping at the last index, ArrayLength - 1.
                    if (touch.deltaPosition.x < -5)
                    {
                        if (CamAlreadyMoving == true)
                        {
                            if (CamNextXPos!=ArrayLength-1)
                            {
                                NewCamNextXPos = CamNextXPos + 1;
                                AnotherSwipe = true;
                            }
                        }
                        else if (CamAlreadyMoving == false)
                        {
                            if (CamCurrXPos!=ArrayLength-1)
                            {
                                CamNextXPos = CamCurrXPos + 1;
                                StartCoroutine(MovePosition());
                            }
                        }
                    }
                }
            }
		}
	}
 
    IEnumerator MovePosition()
    {
        float dist;

        // The guard keeps a second coroutine from driving the camera at the same time.
        if (CamAlreadyMoving==false)
        {
            CamAlreadyMoving = true;

            do
            {
                // A queued flick takes effect on the next frame and changes the target mid-move.
                if (AnotherSwipe == true)
                {
                    CamNextXPos = NewCamNextXPos;
                    AnotherSwipe = false;
                }

                // Each frame covers Time.deltaTime*3 of the gap; at 60 fps that is about 5
                // percent.
                ControlsCamT.position = Vector3.Lerp(ControlsCamT.position, ControlsCamXPos[CamNextXPos].position, Time.deltaTime*3);
                
                dist = Vector3.Distance(ControlsCamT.position, ControlsCamXPos[CamNextXPos].position);
                
                // Lerp only nears the target, so snapping within 0.03 lets the loop's exact
                // equality test end.
                if (dist < 0.03)
                {
                    ControlsCamT.position = ControlsCamXPos[CamNextXPos].position;
                }
                
                yield return null;
            }
            while (ControlsCamT.position != ControlsCamXPos[CamNextXPos].position);

            CamCurrXPos = CamNextXPos;
            FingerID = -1;
            CamAlreadyMoving = false;
        }
   }
    
    /// <summary>
    /// Plays the clip already assigned, which after a close is MenuSoundClip, and only then
    /// switches to ButtonSoundClip.
    /// </summary>
    void OnEnable()
    {
        AudioSound.Play();
        PauseMenu.SetActive(false);
        AudioSound.clip = ButtonSoundClip;
    }

    void OnDisable()
    {
        // Closing stops a running move, so the next flick may start one afresh.
        CamAlreadyMoving = false;
        AnotherSwipe = false;
        PauseMenu.SetActive(true);
        AudioSound.clip = MenuSoundClip;
    }
}
#endregion
