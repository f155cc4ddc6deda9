/*
 * Acts as a drop zone for lifted objects. When a collider tagged "LiftObject" enters, its parent
 * becomes the object to place and the detach button appears; leaving hides the button. A touch
 * that begins on the button requests an ad through SDKManager and then places the object. The
 * object is either snapped to this zone or swapped for ObjectToEnable. After that, the task object
 * is told to enable its next guide mark and ThisTransform's object is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaceLiftObject6 : MonoBehaviour
{
    public Camera ControlsCam;

    [HideInInspector] public GameObject ConnectedTaskObject;
    public Transform ThisTransform;
    public GameObject ThisObjGuideMark;

    public GameObject DetachMsgButt;
    public Collider DetachMsgButtColl;
    public GameObject DetachMsg;
    private Transform ObjectToPlace;

    public GameObject ObjectToEnable;
    public Transform ObjParentAfterPlaced;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Touches are read only while the button is shown, which happens after a tagged object has
        // entered.
        if (!DetachMsgButt.activeInHierarchy)
        {
            return;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch Screentouch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(Screentouch.position);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 10f))
            {
                if (Screentouch.phase == TouchPhase.Began)
                {
                    if (hit.collider == DetachMsgButtColl)
                    {
                        SDKManager.GetInstance().AdShowRequest_Unity(9, -1);
                        PlaceTheObject();
                    }
                }
            }
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.tag == "LiftObject")
        {
            // A second tagged object entering replaces the remembered one.
            ReadyToPlaceObject(coll.transform);
        }
    }
    private void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject.tag == "LiftObject")
        {
            // Any tagged object leaving hides the button, even if another tagged object is still
            // inside.
            DetachMsgButt.SetActive(false);
        }
    }
    private void ReadyToPlaceObject(Transform ThisObj)
    {
        ObjectToPlace = ThisObj.parent;
        DetachMsgButt.SetActive(true);
    }
    private void PlaceTheObject()
    {

        // The placed object needs at least three children. Child 2 loses its tag, so the
        // "LiftObject" checks here no longer match it, and child 1 is hidden.
        ObjectToPlace.GetChild(2).tag = "Untagged";
        DetachMsg.SetActive(true);
        if (!ObjParentAfterPlaced)
        {
            // With no parent set, the object moves to the scene root.
            ObjectToPlace.parent = null;
        }
        else if (ObjParentAfterPlaced)
        {
            ObjectToPlace.parent = ObjParentAfterPlaced;
        }
        ObjectToPlace.GetChild(1).gameObject.SetActive(false);
        // Iterating a Transform visits only its direct children, so deeper descendants keep their
        // layers.
        foreach (Transform ChildTransform in ObjectToPlace)
        {
            ChildTransform.gameObject.layer = 0;
        }

        if (!ObjectToEnable)
        {
            ObjectToPlace.position = transform.position;
            ObjectToPlace.rotation = transform.rotation;
            // And enable the next objective of the task
            ConnectedTaskObject.SendMessage("EnableNextGuideMark");
            ThisTransform.gameObject.SetActive(false);
        }
        else if (ObjectToEnable)
        {
            ObjectToPlace.gameObject.SetActive(false);
            // With an Animation, the next guide mark waits for the clip to finish; without one, it
            // is enabled at once.
            if (ObjectToEnable.GetComponent<Animation>())
            {
                StartCoroutine(PlayAnimation());
            }
            else if (!ObjectToEnable.GetComponent<Animation>())
            {
                ObjectToEnable.SetActive(true);
                ConnectedTaskObject.SendMessage("EnableNextGuideMark");
                ThisTransform.gameObject.SetActive(false);
            }
        }

        DetachMsgButt.SetActive(false);

    }

    IEnumerator PlayAnimation()
    {
        ObjectToEnable.SetActive(true);
        Animation AnimComp = ObjectToEnable.GetComponent<Animation>();
        AnimComp.Play();
        // This waits for the length of the component's default clip.
        yield return new WaitForSeconds(AnimComp.clip.length);

        ConnectedTaskObject.SendMessage("EnableNextGuideMark");
        ThisTransform.gameObject.SetActive(false);
    }

}
