/*
 * Deactivates every listed object each time this object is enabled.
 */
using UnityEngine;

public class DisableObjets6 : MonoBehaviour
{
    public GameObject[] ObjectToDisable;

    private void OnEnable()
    {
        foreach (GameObject CurObj in ObjectToDisable)
        {
            CurObj.SetActive(false);
        }
    }
}
