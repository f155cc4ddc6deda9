/*
 * Places this object at a chosen screen anchor of the controls camera with its whole renderer
 * inside the screen, then watches for a tap on one button collider. Awake measures the renderer's
 * on-screen size, adds a margin, moves the object once and hides the help object if its flag is
 * already stored. Update raycasts touches that begin on the button, stores that flag on the first
 * tap, and sends requests through SDKManager.
 */
using UnityEngine;

public class SetPosition6 : MonoBehaviour
{
    #region General Variables

    private Transform ThisTransform;
    private Renderer ThisRenderer;

    public Collider SwitchMachButtColl;
	#endregion

	#region Inspector Variables

	public GameObject newHelp3;

    public Camera ControlsCam;
    public enum SelectedPosition6 { TopLeft, TopRight, BottomLeft, BottomRight, InTheMiddle, BottomMiddle, TopMiddle, LeftMiddle, RightMiddle };
    public SelectedPosition6 SelectPosition6;

    public float XAxisDist = 2f;
    public float YAxisDist = 2f;
    #endregion

    void Awake()
    {
        #region General Variables

        ThisTransform = transform;

        ThisRenderer = GetComponent<Renderer>();
        Vector3 ScreenMin, ScreenMax;
        float CollX, CollY, ScreenX, ScreenY, XDistFromEdge, YDistFromEdge;

        // Projecting the bounds' two corners gives the renderer's width and height in pixels; Abs
        // keeps them positive whichever corner lands further left.
        ScreenMin = ControlsCam.WorldToScreenPoint(ThisRenderer.bounds.min);
        ScreenMax = ControlsCam.WorldToScreenPoint(ThisRenderer.bounds.max);

        CollX = Mathf.Abs(ScreenMax.x - ScreenMin.x);
        CollY = Mathf.Abs(ScreenMax.y - ScreenMin.y);
        ScreenX = Screen.width;
        ScreenY = Screen.height;

        XDistFromEdge = 0;
        YDistFromEdge = 0;
        #endregion

        #region Position Setting

        // Both margins are a percentage of screen height, even on the x axis, and half the
        // object's size is added so its edge, not its centre, sits at the margin. Example: height
        // 1000, XAxisDist 2 and an object 80 px wide give 20 + 40 = 60 px from the edge.
        XDistFromEdge = XAxisDist * ScreenY / 100;
        XDistFromEdge = CollX / 2 + XDistFromEdge;

        YDistFromEdge = YAxisDist * ScreenY / 100;
        YDistFromEdge = CollY / 2 + YDistFromEdge;

        // Keeps the projected z depth so ScreenToWorldPoint returns a point at the object's
        // current distance from the camera; only x and y are replaced below.
        Vector3 ObjScreenPos = ControlsCam.WorldToScreenPoint(ThisTransform.position);

        switch (SelectPosition6)
        {
            case SelectedPosition6.TopLeft:

                ObjScreenPos.x = XDistFromEdge;
                ObjScreenPos.y = ScreenY - YDistFromEdge;

                break;


            case SelectedPosition6.TopRight:

                ObjScreenPos.x = ScreenX - XDistFromEdge;
                ObjScreenPos.y = ScreenY - YDistFromEdge;

                break;


            case SelectedPosition6.BottomLeft:

                ObjScreenPos.x = XDistFromEdge;
                ObjScreenPos.y = YDistFromEdge;

                break;


            case SelectedPosition6.BottomRight:

                ObjScreenPos.x = ScreenX - XDistFromEdge;
                ObjScreenPos.y = YDistFromEdge;

                break;


            case SelectedPosition6.InTheMiddle:

                ObjScreenPos.x = ScreenX / 2;
                ObjScreenPos.y = ScreenY / 2;

                break;


            case SelectedPosition6.BottomMiddle:

                ObjScreenPos.x = ScreenX / 2;
                ObjScreenPos.y = YDistFromEdge;

                break;


            case SelectedPosition6.TopMiddle:

                ObjScreenPos.x = ScreenX / 2;
                ObjScreenPos.y = ScreenY - YDistFromEdge;

                break;


            case SelectedPosition6.LeftMiddle:

                ObjScreenPos.x = XDistFromEdge;
                ObjScreenPos.y = ScreenY / 2;

                break;


            case SelectedPosition6.RightMiddle:

                ObjScreenPos.x = ScreenX - XDistFromEdge;
                ObjScreenPos.y = ScreenY / 2;

                break;

            default:

                break;
        }

        ThisTransform.position = ControlsCam.ScreenToWorldPoint(ObjScreenPos);
		#endregion

		// A stored 1 means the help was dismissed on an earlier run, so it stays hidden from the
		// start.
		if (PlayerPrefs.GetInt("newHelp3") == 1)
		{
			if(newHelp3 != null)
			{
				newHelp3.SetActive(false);
			}
		}
    }

    void Update()
    {
        for (var i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            Ray RayOfTouch = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit HitInformation;
            // Only hits within 10 units along the ray count.
            if (Physics.Raycast(RayOfTouch, out HitInformation, 10))
            {
                if (touch.phase.Equals(TouchPhase.Began))
                {
                    if (HitInformation.collider == SwitchMachButtColl)
                    {
                        if (GameObject.Find("GuideMark") != null)
                        {
                            SDKManager.GetInstance().AdShowRequest_Unity(7, -1);
                        }
						// The first tap hides the help object and stores the flag, so later taps
						// and runs skip this block.
						if (PlayerPrefs.GetInt("newHelp3", 0) == 0)
						{
							if (newHelp3 != null)
							{
								newHelp3.SetActive(false);
							}
							PlayerPrefs.SetInt("newHelp3", 1);
						}
						SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                    }
                }
            }
        }
    }
}
