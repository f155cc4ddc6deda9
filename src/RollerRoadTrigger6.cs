/*
 * Counts colliders tagged "Roller" entering the trigger and hides each one. Once the count reaches
 * the number of children under the task's first child, it reports the task done.
 */
using UnityEngine;

public class RollerRoadTrigger6 : MonoBehaviour
{
    [HideInInspector] public CarTask6 ConnTaskScript;
    public GameObject RollerDrumCollObj;
    private int CountToComplete;
    private int CurrentRollersCount;
    // Use this for initialization
    void Start()
    {
        CountToComplete = ConnTaskScript.transform.GetChild(0).childCount;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Roller")
        {
            CurrentRollersCount += 1;
            col.gameObject.SetActive(false);
        }
        // This check runs on every trigger entry, so once the target is reached, each further
        // entry calls JobDone again.
        if (CurrentRollersCount >= CountToComplete)
        {
            ConnTaskScript.JobDone();
        }
    }

    private void OnEnable()
    {
        RollerDrumCollObj.SetActive(true);
    }
    private void OnDisable()
    {
        RollerDrumCollObj.SetActive(false);
    }
}
