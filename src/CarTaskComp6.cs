using UnityEngine;

/// <summary>
/// Sits under a task object and counts "Parking" colliders entering it. It finishes the parent task
/// once NeedCollisions are inside at the same time.
/// </summary>
public class CarTaskComp6 : MonoBehaviour
{
	[HideInInspector]
	public CarTask6 CarTaskScript;
	[HideInInspector]
	public DualMachTask6 DualMachTaskScript;
	[HideInInspector]
	public RecoveryTask6 RecoveryTaskScript;

	public GameObject FakeVehicle; //notice fake vehicle in the inspector
	public Transform ConnectedVehicle; //notice real vehicle in the inspector
	public Transform EndParent; //notice EndParent to send vehicle to

	public int NeedCollisions = 2; //need 2 collisions of north and south wheels
	int CollisionCount = 0; //reset collision count

	void Awake ()
    {
		// The parent's tag prefix ("Car", "Dual" or "Reco") picks which task script is fetched.
		// Any other tag leaves all three null, so reaching the count only swaps or reparents the
		// vehicle.
		string PakringTag = transform.parent.gameObject.tag; //getting the tag of task gameobject
		if (PakringTag.StartsWith ("Car")) { //checking if the tag starts with this name
			CarTaskScript = transform.parent.gameObject.GetComponent <CarTask6> (); //getting the connected component
		} else if(PakringTag.StartsWith ("Dual")) { //checking if the tag starts with this name
			DualMachTaskScript = transform.parent.gameObject.GetComponent <DualMachTask6> (); //getting the connected component
		} else if(PakringTag.StartsWith ("Reco")) { //checking if the tag starts with this name
			RecoveryTaskScript = transform.parent.gameObject.GetComponent <RecoveryTask6> (); //getting the connected component
		}
	}

	void OnTriggerEnter (Collider coll)
    {
		if (coll.gameObject.tag == "Parking") { //found the game object with right tag
			CollisionCount ++; //add count
			// Equality fires on the entry that makes the count exactly NeedCollisions. With 2, the
			// first wheel gives 1 and the second gives 2 and fires. An exit back to 1 and a
			// re-entry fires again.
			if (CollisionCount == NeedCollisions) { //if north and south wheel hit the panel
				if(FakeVehicle) { //if fake vehicle was assigned
					// When FakeVehicle is assigned, ConnectedVehicle must be assigned too.
					ConnectedVehicle.gameObject.SetActive (false); //turn off real task vehicle
					FakeVehicle.SetActive (true); //activate new one
				}
				if(ConnectedVehicle && EndParent) { //if connected vehicle and end parent was assigned
					ConnectedVehicle.SetParent (EndParent); //Move the vehicle to new parent: to visible area for the player
				}
				if(CarTaskScript) { //if it was a car task
					CarTaskScript.JobDone (); //send message to car task manager script - JobDone();
				} else if(DualMachTaskScript) { //if it was a machine task
					DualMachTaskScript.JobDone (); //send message to machine task manager script - JobDone();
				} else if(RecoveryTaskScript) { //if it is a recovery vehicle task
					RecoveryTaskScript.JobDone (); //send message to machine task manager script - JobDone();
				}
			}
		}
	}

	void OnTriggerExit (Collider coll) {
		if (coll.gameObject.tag == "Parking") { //found the game object with right tag
			CollisionCount --; //count decreasing if player moves back to leave a small portion on parking panel
		}
	}
}
