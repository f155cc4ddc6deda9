/*
 * When a collider tagged "Ramps" enters, this reports the crane task done and deactivates its own
 * trigger.
 */
using UnityEngine;

public class OpenCloseRampsTrigger6 : MonoBehaviour
{
    public CraneTask6 ConnectedCraneTaskScript;

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "Ramps")
        {
            ConnectedCraneTaskScript.JobDone();
            gameObject.SetActive(false);
        }
    }

}
