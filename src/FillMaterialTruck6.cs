/*
 * Fills a truck over time rather than by collisions: a coroutine raises FillRate by 0.1 per
 * second, about 10 s of unpaused play for a full load, scaling the indicator bar and the truck's
 * fill object, then calls JobDone. Pausing stops the pour particles and every coroutine on this
 * component. Resuming starts a new coroutine that continues from the stored FillRate, because it
 * is a field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FillMaterialTruck6 : MonoBehaviour
{
    public Transform FillIndicatorBar;
    public MainCamera6 MainCamScript;
    public SettingsMenu6 SettingsMenuScript;
    public GameObject ThisTaskPoint;
    public GameObject TaskCompMenu;
    public TaskCompMenu6 TaskCompMenuScript;
    public Camera ControlsCam;
    public PauseButton6 PauseButtScript;
    public TaskOrganizer6 ObjectsSaveLoad;
    public GameObject CamScreenFade;

    [Header("Assign Below In Every Task")]
    public int TaskID;
    public GameObject NextTaskPoint;
    public Transform CameraTargetT;
    public ParticleSystem MaterialPour;
    public Transform FillLevelTruck;
    private float FillRate = 0.0f;

    public int TaskMoneyValue = 0;

    private void Awake()
    {
        FillIndicatorBar.localScale = new Vector3(FillRate, 1.0f, 1.0f);
        FillLevelTruck.localScale = new Vector3(1.0f, 1.0f, FillRate);
    }

    // Start is called before the first frame update
    void Start()
    {
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, TaskID);
        PauseButtScript.ConnectedTask = gameObject;
        CamScreenFade.SetActive(true);
        SettingsMenuScript.UsingCarNow = false;
        MainCamScript.ChangeTarget(CameraTargetT, 8.0f, false);
        if (FillLevelTruck)
        {
            // Sets the fill object back to empty, after Awake, before showing it.
            FillLevelTruck.localScale = new Vector3(1.0f, 1.0f, 0.0f);
            FillLevelTruck.gameObject.SetActive(true);
        }
        StartCoroutine(FillTheTruck());
        MaterialPour.Play();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator FillTheTruck()
    {
        // Exits on the first frame FillRate reaches 1; the final step may leave it slightly above
        // 1.
        while (FillRate < 1.0f)
        {
            FillRate += 0.1f * Time.deltaTime;
            FillIndicatorBar.localScale = new Vector3(FillRate, 1.0f, 1.0f);
            FillLevelTruck.localScale = new Vector3(1.0f, 1.0f, FillRate);
            yield return null;
        }
        JobDone();
    }

    public void JobDone()
    {
        PauseButtScript.ConnectedTask = null;
        MainCamScript.Target = null;
        // Stops the pour and the fill coroutine before saving and opening the completion menu.
        PauseOperation();
        ObjectsSaveLoad.Save();
        TaskCompMenu.SetActive(true);
        TaskCompMenuScript.UpdateTaskEarnings(TaskMoneyValue, ThisTaskPoint, NextTaskPoint);
        SDKManager.GetInstance().JieDuanTaskCom();
    }

    public void PauseOperation()
    {
        MaterialPour.Stop();
        // Ends FillTheTruck, so ResumeOperation must start it again.
        StopAllCoroutines();
    }

    public void ResumeOperation()
    {
        StartCoroutine(FillTheTruck());
        MaterialPour.Play();
    }
}
