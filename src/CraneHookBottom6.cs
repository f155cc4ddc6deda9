/*
 * Lets the crane hook pick up and put down objects. When a trigger collider tagged LiftObject
 * enters the hook, it records that collider's parent object, with its pose and parent, and shows
 * the attach button. A touch on that button parents the object to the hook and swaps the guide
 * mark for a fake rope. DropTheObject puts the object back at the recorded pose and parent, then
 * deactivates the hook. A lift needs an earlier trigger entry to fill the recorded fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraneHookBottom6 : MonoBehaviour
{
	public Camera ControlsCam;
	public GameObject AttachMsgButt;
	public Collider AttachMsgButtColl;
	public GameObject AttachMsg;
	Transform ThisTransform;
	Transform LiftObject;
	GameObject LiftObjectGuideMark;
	GameObject LiftObjectFakeRope;
	Vector3 LiftedObjectPosition;
	Quaternion LiftedObjectRotation;
	Transform LiftedObjectParent;
	
	void Start()
	{
		ThisTransform = transform;
	}

	void Update()
	{
		// Touches are checked only while the button shows, which is only after ReadyToLiftObject
		// has filled the fields that LiftTheObject uses.
		if(!AttachMsgButt.activeInHierarchy)
		{
			return;
		}
		
		int i = 0;
		
		while(i < Input.touchCount)
		{
			Touch t = Input.GetTouch(i);
			
			Ray r = ControlsCam.ScreenPointToRay(t.position);
			
			RaycastHit h;
			
			if(Physics.Raycast(r, out h, 10))
			{
				if(t.phase == TouchPhase.Began)
				{
					if(h.collider == AttachMsgButtColl)
					{
						LiftTheObject();
                        SDKManager.GetInstance().UpDown();
                    }
				}
			}
			
			++i;
		}
	}
	
	void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.tag == "LiftObject")
		{
			Transform MainObject = coll.transform.parent;
			
			// The tagged collider itself acts as the guide mark. The object's second child must be
			// the fake rope.
			ReadyToLiftObject(MainObject, coll.gameObject, MainObject.GetChild(1).gameObject);
		}
	}
	
	void OnTriggerExit(Collider coll)
	{
		if(coll.gameObject.tag == "LiftObject")
		{
			// Leaving only hides the button; the recorded object stays until the next entry
			// replaces it.
			AttachMsgButt.SetActive(false);
		}
	}
	
	void ReadyToLiftObject(Transform MainObject, GameObject GuideMark, GameObject FakeRope)
	{
		LiftedObjectPosition = MainObject.position;
		LiftedObjectRotation = MainObject.rotation;
		LiftedObjectParent = MainObject.parent;
		LiftObject = MainObject;
		LiftObjectGuideMark = GuideMark;
		LiftObjectFakeRope = FakeRope;
		AttachMsgButt.SetActive(true);
	}
	
	void LiftTheObject()
	{
		LiftObject.GetChild(2).tag = "LiftObject";
		
		LiftObject.parent = ThisTransform;
		
		LiftObject.position = transform.position;
		
		LiftObjectFakeRope.SetActive(true);
		LiftObjectGuideMark.SetActive(false);
		
		// Layer 2 is Unity's built-in Ignore Raycast layer. Only direct children are moved to it.
		foreach(Transform child in LiftObject)
		{
			child.gameObject.layer = 2;
		}
		
		AttachMsg.SetActive(true);
		AttachMsgButt.SetActive(false);
	}
	
	public void DropTheObject()
	{
		// The carried object is expected to be the hook's first child, as LiftTheObject placed it.
		Transform LO = transform.GetChild(0);
		
		LiftObjectFakeRope.SetActive(false);
		LO.position  = LiftedObjectPosition;
		LO.rotation = LiftedObjectRotation;
		
		LO.parent = LiftedObjectParent;
		LiftObjectGuideMark.SetActive(true);
		
		// The hook object itself is deactivated after the drop.
		gameObject.SetActive(false);
	}
}
