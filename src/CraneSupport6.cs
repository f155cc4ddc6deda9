/*
 * Animates two supports, each made of an arm that slides on x and a leg under it that slides on y.
 * Opening runs each arm out to its open x and then lowers its leg. Closing raises the legs first
 * and then pulls the arms back. Each side runs as its own coroutine chain at one unit per second.
 * AlreadyOpening and AlreadyClosing ignore a repeated request and let an opposite request cancel
 * the motion in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CraneSupport6 : MonoBehaviour
{
    private Transform LeftArms;
    private float LeftArmsOpenPos = -1.54f;
    private float LeftArmsClosePos;
    private Transform LeftLegs;
    private float LeftLegsOpenPos = -0.75f;
    private float LeftLegsClosePos;
    private Transform RightArms;
    private float RightArmsOpenPos = 1.54f;
    private float RightArmsClosePos;
    private Transform RightLegs;
    private float RightLegsOpenPos = -0.75f;
    private float RightLegsClosePos;
    private bool AlreadyOpening = false;
    private bool AlreadyClosing = false;


    void Awake()
    {
        // Child 0 is the left arm and child 1 the right, each with its leg as first child. Their
        // starting positions become the closed positions.
        LeftArms = transform.GetChild(0);
        LeftArmsClosePos = LeftArms.localPosition.x;
        LeftLegs = LeftArms.GetChild(0);
        LeftLegsClosePos = LeftLegs.localPosition.y;

        RightArms = transform.GetChild(1);
        RightArmsClosePos = RightArms.localPosition.x;
        RightLegs = RightArms.GetChild(0);
        RightLegsClosePos = RightLegs.localPosition.y;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void OpenSupportNow()
    {
        if (AlreadyOpening)
        {
            return;
        }
        if (AlreadyClosing)
        {
            // StopAllCoroutines halts both sides wherever they are, and the new chains continue
            // from those positions.
            StopAllCoroutines();
        }
        StartCoroutine(OperateArms(LeftArms, LeftArmsOpenPos, LeftLegs, LeftLegsOpenPos, false));
        StartCoroutine(OperateArms(RightArms, RightArmsOpenPos, RightLegs, RightLegsOpenPos, false));
    }
    public void CloseSupportNow()
    {
        if (AlreadyClosing)
        {
            return;
        }
        if (AlreadyOpening)
        {
            StopAllCoroutines();
        }
        StartCoroutine(OperateLegs(LeftLegs, LeftLegsClosePos, LeftArms, LeftArmsClosePos, false));
        StartCoroutine(OperateLegs(RightLegs, RightLegsClosePos, RightArms, RightArmsClosePos, false));
    }

    /// <summary>
    /// Arms move first when opening (FromOtherCoroutine false) and last when closing, when
    /// OperateLegs chains here with true. The flags are set to match that direction.
    /// </summary>
    IEnumerator OperateArms(Transform Arms, float ArmsLimit, Transform Legs, float LegsLimit, bool FromOtherCoroutine)
    {
        if (FromOtherCoroutine)
        {
            AlreadyClosing = true;
            AlreadyOpening = false;
        }
        else if (!FromOtherCoroutine)
        {
            AlreadyOpening = true;
            AlreadyClosing = false;
        }
        // Mathf.MoveTowards lands exactly on the limit, so the exact float comparison ends the
        // loop. The step is one unit per second of frame time.
        while (Arms.localPosition.x != ArmsLimit)
        {
            Vector3 NewPos = Arms.localPosition;
            NewPos.x = Mathf.MoveTowards(NewPos.x, ArmsLimit, Time.deltaTime);
            Arms.localPosition = NewPos;
            yield return null;
        }
        if (!FromOtherCoroutine)
        {
            // Passing null and 0 is harmless, because a chained call never chains again.
            StartCoroutine(OperateLegs(Legs, LegsLimit, null, 0, true));
        }
        else if (FromOtherCoroutine)
        {
            // The flag clears once both sides are in, so an open asked for while the slower side
            // still closes stops it first.
            AlreadyClosing = LeftArms.localPosition.x != LeftArmsClosePos || RightArms.localPosition.x != RightArmsClosePos;
        }
        yield break;
    }

    /// <summary>
    /// This mirrors OperateArms: legs move first when closing and last when opening.
    /// </summary>
    IEnumerator OperateLegs(Transform Legs, float Limit, Transform Arms, float ArmsLimit, bool FromOtherCoroutine)
    {
        if (FromOtherCoroutine)
        {
            AlreadyOpening = true;
            AlreadyClosing = false;
        }
        else if (!FromOtherCoroutine)
        {
            AlreadyClosing = true;
            AlreadyOpening = false;
        }
        while (Legs.localPosition.y != Limit)
        {
            Vector3 NewPos = Legs.localPosition;
            NewPos.y = Mathf.MoveTowards(NewPos.y, Limit, Time.deltaTime);
            Legs.localPosition = NewPos;
            yield return null;
        }
        if (!FromOtherCoroutine)
        {
            StartCoroutine(OperateArms(Arms, ArmsLimit, null, 0, true));
        }
        else if (FromOtherCoroutine)
        {
            // The flag clears once both legs are down, so a close asked for while the slower side
            // still opens stops it first.
            AlreadyOpening = LeftLegs.localPosition.y != LeftLegsOpenPos || RightLegs.localPosition.y != RightLegsOpenPos;
        }
        yield break;
    }

}
