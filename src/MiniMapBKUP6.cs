/*
 * Runs a follow minimap on a second camera during a task. StartTheTask must come first: it fills
 * the per-icon arrays, attaches the icon group to the player car and sets the last icon slot to
 * the task target or the home yard. Before that call and after TaskFinished, Update does nothing.
 * In small mode the camera tracks the car's X, Z and heading, and icons for off-screen targets
 * point toward them from the edge. A tap enlarges the view for panning, and the close button
 * restores the saved rect and size.
 */
using UnityEngine;

public class MiniMapBKUP6 : MonoBehaviour
{
    public Camera ControlsCam;
    Transform PlayerCar;
    public GameObject ThisGameObject;
    public Camera MiniCam;
    public Transform MiniCamT;
    public GameObject MiniCamCollObj;
    public Collider MiniCamCollObjColl;
    public Transform MiniCamCollObjT;
    public GameObject MiniCamMask;
    public GameObject MiniCamOutLine;
    public GameObject MiniCamBorderLine;
    bool FullScreen = false;
    Rect SavedRect;
    float SavedSize;
    public GameObject CloseButtonGO;
    public Transform CloseButtonT;
    public Collider CloseButtonColl;

    public Transform MiniMapItemsObj;
    public GameObject PlayerIcon;
    public Transform[] InCarIconParents;
    public Transform[] InCarIconChilds;
    public Transform[] TargetIconsT;
    Vector3[] TargetIconsPos;
    public Transform HomeYardTargetIconT;
    public bool[] CamCanSee;
    int ChangeableIconArrayIndex;
    int TotalIcons;

    // Use this for initialization
    void Awake()
    {

    }
    void Start()
    {
		float pixelAmount = 0.333f;
        // The rect is a third of the screen tall and the same number of pixels wide, placed near
        // the top right with a 0.01 margin. On 1920×1080, v is about 360 and val about 0.1875,
        // giving x about 0.80 and y about 0.66.
        float v = Screen.height * pixelAmount;// get the number of pixels that you want for the rect height
        float val = v / Screen.width;
        float x = 0.99f - val;
        float y = 0.99f - pixelAmount;

        MiniCam.rect = new Rect(x, y, val, pixelAmount);
        SavedSize = MiniCam.orthographicSize;
        SavedRect = MiniCam.rect;
        // The tap collider, as seen through ControlsCam, is moved to the centre of the minimap
        // rect while keeping its viewport depth.
        Vector3 LocalPos = ControlsCam.WorldToViewportPoint(MiniCamCollObjT.position); // transform the position of the game object to the current camera of view port
        LocalPos.x = MiniCam.rect.center.x;
        LocalPos.y = MiniCam.rect.center.y;
        MiniCamCollObjT.position = ControlsCam.ViewportToWorldPoint(LocalPos); // then swith from viewport to world the position. because thats the one that humanbeing use.
    }

    // Update is called once per frame
    void Update()
    {
        if (!PlayerCar)
            return;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    if (!FullScreen)
                    {
                        if (hit.collider == MiniCamCollObjColl)
                        {
                            MiniCamMask.SetActive(false);
                            MiniCamOutLine.SetActive(false);
                            MiniCamBorderLine.SetActive(true);
                            // Full-screen mode keeps 5% margins and a fixed orthographic size of
                            // 75 for the whole-map view.
                            MiniCam.rect = new Rect(0.05f, 0.05f, 0.9f, 0.9f);
                            MiniCam.clearFlags = CameraClearFlags.SolidColor;
                            MiniCam.orthographicSize = 75;
                            MiniCamCollObj.SetActive(false);
                            CloseButtonGO.SetActive(true);
                            Vector3 LocalPos = ControlsCam.WorldToViewportPoint(CloseButtonT.position);
                            // The close button goes to the enlarged rect's top right, inset 0.025
                            // in X and 0.05 in Y of the viewport.
                            LocalPos.x = MiniCam.rect.max.x - 0.025f;
                            LocalPos.y = MiniCam.rect.max.y - 0.05f;
                            CloseButtonT.position = ControlsCam.ViewportToWorldPoint(LocalPos);

                      		for (int j = 0; j < TotalIcons; j++)
                            {									
								// Each icon is pinned at its cached target position so the full
								// map shows where every target lies.
								InCarIconChilds[j].position = TargetIconsPos[j];
							}

							FullScreen = true;
                        }
                    }
                    else if(FullScreen)
                    {
						if (hit.collider == CloseButtonColl)
						{
                            MiniCam.rect = SavedRect;
                            MiniCam.orthographicSize = SavedSize;
                            MiniCam.clearFlags = CameraClearFlags.Depth;
                            MiniCamMask.SetActive(true);
                            MiniCamOutLine.SetActive(true);
                            MiniCamBorderLine.SetActive(false);
                            MiniCamCollObj.SetActive(true);
                            CloseButtonGO.SetActive(false);
                            FullScreen = false;
                        }
                    }
                }
            }
        }

        if (!FullScreen)
        {
            // Height, pitch and roll stay fixed; only the car's ground position and yaw are
            // copied.
            MiniCamT.position = new Vector3(PlayerCar.position.x, MiniCamT.position.y, PlayerCar.position.z);
            MiniCamT.eulerAngles = new Vector3(MiniCamT.eulerAngles.x, PlayerCar.eulerAngles.y, MiniCamT.eulerAngles.z);

            for (int i = 0; i < TotalIcons; i++)
            {
                if (!CamCanSee[i])
                {
                    // For a target outside the minimap view, the parent turns to face it and the
                    // child sits 120 units along that direction, forming an edge pointer.
                    InCarIconParents[i].LookAt(TargetIconsT[i]);
                    InCarIconChilds[i].localPosition = new Vector3(0, 0, 120f);
                }
            }
        }
        else if(FullScreen)
        {
            if(Input.touchCount == 1)
            {
                Touch Rtouch = Input.GetTouch(0);
                if (Rtouch.phase == TouchPhase.Moved)
                {
                    float speed = 20 * Time.deltaTime;
                    // Panning moves opposite to the finger, scaled by 20 × deltaTime. X is then
                    // clamped to -215..215 and Z to -195..65.
                    MiniCamT.Translate(-Rtouch.deltaPosition.x * speed, -Rtouch.deltaPosition.y * speed, 0);
                    Vector3 LocalPos = MiniCamT.position;
                    LocalPos.x = Mathf.Clamp(MiniCamT.position.x, -215f, 215f);
                    LocalPos.z = Mathf.Clamp(MiniCamT.position.z, -195f, 65f);
                    MiniCamT.position = LocalPos;
                }
            }
        }
	}

    public void InCameraRange(bool CanBeSeen, int Selected)
    {
        if(CanBeSeen)
        {
            // A visible target's icon is detached and pinned at the target's cached position. A
            // hidden one goes back under its pointer parent so it follows the parent's aim.
            CamCanSee[Selected] = true;
            InCarIconChilds[Selected].parent = null;
            InCarIconChilds[Selected].position = TargetIconsPos[Selected];
        }
        else if (!CanBeSeen)
        {
            CamCanSee[Selected] = false;
            if(InCarIconChilds[Selected])
                InCarIconChilds[Selected].parent = InCarIconParents[Selected];
        }
    }

    public void StartTheTask(Transform playercar, Transform targeticon)
    {
        InitializeTheVariables();
        // The last slot is the one reused for each task; the other slots keep their targets.
        ChangeableIconArrayIndex = InCarIconParents.Length - 1;
        MiniMapItemsObj.parent = playercar;
        MiniMapItemsObj.localPosition = Vector3.zero;
        MiniMapItemsObj.localRotation = Quaternion.identity;
        MiniMapItemsObj.gameObject.SetActive(true);
        if (targeticon)
        {
			TargetIconsT[ChangeableIconArrayIndex] = targeticon;
			// Child 1 of the pointer marks a given task target and child 0 marks the home yard;
			// TaskFinished hides both.
			InCarIconParents[ChangeableIconArrayIndex].GetChild(1).gameObject.SetActive(true);
        }
        else if(!targeticon)
        {
			TargetIconsT[ChangeableIconArrayIndex] = HomeYardTargetIconT;
			InCarIconParents[ChangeableIconArrayIndex].GetChild(0).gameObject.SetActive(true);
		}

        TargetIconsT[ChangeableIconArrayIndex].gameObject.SetActive(true);

		// The position and index are taken again here because InitializeTheVariables cached them
		// for the slot's previous target.
		TargetIconsPos[ChangeableIconArrayIndex] = TargetIconsT[ChangeableIconArrayIndex].position;

		TargetIconsT[ChangeableIconArrayIndex].gameObject.GetComponent<MiniMapTarget6>().AssignIndex(ChangeableIconArrayIndex);
		PlayerCar = playercar;
    }

    public void TaskFinished()
    {
        PlayerCar = null;
        MiniMapItemsObj.gameObject.SetActive(false);
        // The icon group is detached from the car before this object is deactivated.
        MiniMapItemsObj.parent = transform.parent;
        MiniMapItemsObj.position = Vector3.zero;
        for (int i = 0; i < TotalIcons; i++)
        {
            if(InCarIconChilds[i])
            {
                InCarIconChilds[i].parent = InCarIconParents[i];
                InCarIconChilds[i].position = Vector3.zero;
            }
            CamCanSee[i] = false;
        }
        TargetIconsT[ChangeableIconArrayIndex].gameObject.SetActive(false);
		InCarIconParents[ChangeableIconArrayIndex].GetChild(0).gameObject.SetActive(false);
		InCarIconParents[ChangeableIconArrayIndex].GetChild(1).gameObject.SetActive(false);
        TargetIconsPos[ChangeableIconArrayIndex] = Vector3.zero;
        ThisGameObject.SetActive(false);
	}

    void InitializeTheVariables()
    {
        // Array sizes follow InCarIconParents, so TargetIconsT needs at least as many entries,
        // each with a MiniMapTarget6.
        TotalIcons = InCarIconParents.Length;
        CamCanSee = new bool[TotalIcons];
        TargetIconsPos = new Vector3[TotalIcons];
        for (int i = 0; i < TotalIcons; i++)
        {
			TargetIconsT[i].GetComponent<MiniMapTarget6>().AssignIndex(i);
			TargetIconsPos[i] = TargetIconsT[i].position;
		}
    }
}
