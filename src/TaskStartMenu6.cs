using UnityEngine;

/// <summary>
/// Start-of-task info panel. It closes when the close button is tapped or after 5 seconds, then
/// moves its task info into the pause menu.
/// </summary>
public class TaskStartMenu6 : MonoBehaviour
{
	Collider CloseButtColl;
	Animation CloseButtAnimation;
	public Camera ControlsCam;
	AudioSource ThisSound;
	Transform TaskInfo;
	public Transform PauseMenuTaskInfoHolder;

	/// <summary>
	/// Child order matters. Child 0 must be the task info, and child 1 the close button with both a
	/// Collider and an Animation.
	/// </summary>
	void Awake ()
    {
		ThisSound = gameObject.GetComponent <AudioSource> (); //asigning this gameobject's audiosource component
		TaskInfo = transform.GetChild (0); //Getting the task info child gameobject
		CloseButtColl = transform.GetChild (1).GetComponent <Collider> (); //Getting the box collider component
		CloseButtAnimation = transform.GetChild (1).GetComponent <Animation> (); //Getting the animation component
	}

	void Update ()
    {
		for (int i = 0; i < Input.touchCount; i++)
        {
			Touch touch = Input.GetTouch(i);
			Ray ray = ControlsCam.ScreenPointToRay (touch.position);
			RaycastHit hit;
			// Only hits within 10 units of ControlsCam count, so the close button must sit within
			// that range.
			if (Physics.Raycast (ray, out hit, 10)) //raycast from camera, 10 unit
            {
				// Only a touch's first frame counts, so a held finger triggers the close only
				// once.
				if (touch.phase == TouchPhase.Began) //was the touch on screen started now?
                {
					// Only while the panel is still waiting to close, so it closes once.
					if (hit.collider == CloseButtColl && IsInvoking("AllDone")) //was the collider of the hit object and close button collider same?
                    {
                        CancelInvoke("AllDone");
                        SDKManager.GetInstance().AdShowRequest_Unity(7, -1);
                        AllDone ();
					}
				}
			}
		}
	}

	void AllDone ()
    {
		CloseButtAnimation.Play (); //Start Close Button Animation
		ThisSound.Play (); //Play this object's audio source
		// Reparenting keeps the task info alive and viewable from the pause menu after this panel
		// is disabled.
		TaskInfo.parent = PauseMenuTaskInfoHolder; //Change this object's parent, because it will be moved to pause menu
		TaskInfo.position = PauseMenuTaskInfoHolder.position; //change this object's position.
		// The delay equals the close clip's length, so the button animation finishes before the
		// panel disappears.
		Invoke("DisableThisObject", CloseButtAnimation. clip.length); //Call method after close button was done
	}

	void OnEnable ()
    {
		// Clearing the holder first leaves only this task's info visible there once AllDone moves
		// it in.
		foreach (Transform Child in PauseMenuTaskInfoHolder) {
			Child.gameObject.SetActive (false);
		} //Deactivate all childs in Pause Menu Holder
		Invoke("AllDone", 5f); // Close writings after 5 seconds
	}

	void DisableThisObject ()
    {
		gameObject.SetActive (false); //deactivate this object
	}
}
