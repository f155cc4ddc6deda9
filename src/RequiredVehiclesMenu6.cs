/*
 * A panel of vehicles that a level needs. Child 0 holds one photo per vehicle, each named by its
 * numeric vehicle id, and child 1 is the close button. Vehicles flagged 1 in
 * TaskOrgScript.DataToFromDisk.VehiclesIdentitySeq have their photos hidden and counted, and once
 * every photo is hidden the LevelsMenu6 on the grandparent loads the level. Touching a photo
 * passes its id and this script to BuyingFromLevelsMenu and blocks touch until VehiclePurchaseDone
 * is called, which lets touch back in 1.5 seconds later.
 */
using UnityEngine;

public class RequiredVehiclesMenu6 : MonoBehaviour
{
private RequiredVehiclesMenu6 ThisScript;
private AudioSource AudioSound;
public AudioClip ButtonSoundClip;
private AudioClip MenuSoundClip;
public TaskOrganizerFMode6 TaskOrgScript;
public Camera ControlsCam;
private Collider CloseButtonColl;
private GameObject[] VehiclesPhotos;
private Collider[] VehiclesPhotosColl;
private int[] VehiclesIdentity;
private int[] OwnedVehicles;
private LevelsMenu6 ConnLevelMenuScript;
public int VehicleToBuySeq;
public int VehiclesPhotosLength = 0;
public int TotalDisabVehiclesPhotos = 0;
private bool CanUseTouch = true;

void Update()
{
if (!CanUseTouch)
{ return; }
	
		for (int i = 0; i < Input.touchCount; i++) 
		{
		Touch fingerTouch = Input.GetTouch(i);
		Ray ray = ControlsCam.ScreenPointToRay(fingerTouch.position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 10))
		{
		if (fingerTouch.phase == TouchPhase.Began)
		{
				for (int p = 0; p < VehiclesPhotosLength; p++)
				{
						if (hit.collider == VehiclesPhotosColl[p])
						{
						VehicleToBuySeq = p;
						TaskOrgScript.BuyingFromLevelsMenu(VehiclesIdentity[p], ThisScript);

						// Blocks further taps while the purchase is open; only VehiclePurchaseDone
						// turns touch back on.
						CanUseTouch = false;
						break;
						}
				}
				if (hit.collider == CloseButtonColl)
				{
					gameObject.SetActive(false);
				}
		}
		}
		}
}

void Awake()
{
	Transform t = transform;
	ThisScript = gameObject.GetComponent<RequiredVehiclesMenu6>();
	CloseButtonColl = t.GetChild(1).gameObject.GetComponent<Collider>();
	ConnLevelMenuScript = t.parent.parent.gameObject.GetComponent<LevelsMenu6>();
	VehiclesPhotosLength = t.GetChild(0).childCount;
	VehiclesPhotos = new GameObject[VehiclesPhotosLength];
	VehiclesPhotosColl = new Collider[VehiclesPhotosLength];
	VehiclesIdentity = new int[VehiclesPhotosLength];
	OwnedVehicles = new int[VehiclesPhotosLength];
	for (int i = 0; i < VehiclesPhotosLength; i++)
	{
	VehiclesPhotos[i] = t.GetChild(0).GetChild(i).gameObject;
	VehiclesPhotosColl[i] = VehiclesPhotos[i].GetComponent<Collider>();
	// int.Parse throws if a photo's name is not an integer.
	VehiclesIdentity[i] = int.Parse(VehiclesPhotos[i].name);
	// Any flag other than 0 or 1 leaves the entry at 0 with its photo shown.
	if (TaskOrgScript.DataToFromDisk.VehiclesIdentitySeq[VehiclesIdentity[i]] == 0)
	{ OwnedVehicles[i] = 0; }
	else if (TaskOrgScript.DataToFromDisk.VehiclesIdentitySeq[VehiclesIdentity[i]] == 1)
	{
	OwnedVehicles[i] = 1;
	VehiclesPhotos[i].SetActive(false);
	TotalDisabVehiclesPhotos++;
	}
	}
	AudioSound = gameObject.GetComponent<AudioSource>();
	MenuSoundClip = AudioSound.clip;
}

void OnEnable()
{
		AudioSound.Play();
		AudioSound.clip = ButtonSoundClip;
		// Checks ownership again on each open, because vehicles may have been bought since Awake;
		// the OwnedVehicles check stops a photo from being counted twice.
		for (int i = 0; i < VehiclesPhotosLength; i++)
		{
		if (OwnedVehicles[i] == 0)
		{
			if (TaskOrgScript.DataToFromDisk.VehiclesIdentitySeq[VehiclesIdentity[i]] == 1)
			{
			VehiclesPhotos[i].SetActive(false);
			TotalDisabVehiclesPhotos++;
			OwnedVehicles[i] = 1;
			}
		}
		}
		// For example, if all 3 needed vehicles are already owned, the count reaches 3, so the
		// level loads at once and the panel closes without showing any choices.
		if (TotalDisabVehiclesPhotos >= VehiclesPhotosLength)
		{
			ConnLevelMenuScript.LoadNewLevel();
			gameObject.SetActive(false);
		}
}

void OnDisable()
{
    AudioSound.clip = MenuSoundClip;
}

public void VehiclePurchaseDone(bool BoughtVehicle)
{
// Only a completed purchase hides the photo; in either case touch comes back after the delay.
if (BoughtVehicle)
{
	VehiclesPhotos[VehicleToBuySeq].SetActive(false);
	TotalDisabVehiclesPhotos++;
	OwnedVehicles[VehicleToBuySeq] = 1;
	if (TotalDisabVehiclesPhotos >= VehiclesPhotosLength)
	{
		ConnLevelMenuScript.LoadNewLevel();
		gameObject.SetActive(false);
	}
}

Invoke("WaitAndEnableTouch", 1.5f);
}
void WaitAndEnableTouch()
{
 CanUseTouch = true; 
}
}
