/*
 * Shows a task's earnings and adds them to the stored Money balance. Two seconds after being
 * enabled, it switches from the current task object to the next one and hides itself.
 */
using UnityEngine;
using TMPro;

public class TaskCompMenu6 : MonoBehaviour
{
    GameObject ThisObject;
    GameObject CurrentTask;
    GameObject NextTask;
    public TextMeshPro TaskMoneyEarnedText;


    void Awake()
    {
        ThisObject = gameObject;
    }

    public void UpdateTaskEarnings(int MoneyEarned, GameObject currenttask, GameObject nexttask)
    {
        TaskMoneyEarnedText.text = "+ " + MoneyEarned.ToString("n0");

        // A missing balance is read as 0 here.
        int CurMon = PlayerPrefs.GetInt("Money", 0);
        CurMon = CurMon + MoneyEarned;
        PlayerPrefs.SetInt("Money", CurMon);

        CurrentTask = currenttask;
        NextTask = nexttask;
    }

    void DisableThisObjectNow()
    {
        MoveToNextTask();
    }

    void MoveToNextTask()
    {
        NextTask.SetActive(true);
        CurrentTask.SetActive(false);
        ThisObject.SetActive(false);
    }

    private void OnEnable()
    {
        // UpdateTaskEarnings must set both tasks before this fires, because MoveToNextTask uses
        // them.
        Invoke("DisableThisObjectNow", 2f);
    }
}
