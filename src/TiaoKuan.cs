/*
 * Shows the consent panel for the privacy and user agreements until the player agrees, opening
 * each document in the browser and quitting the app on refusal.
 */
using UnityEngine;

public class TiaoKuan : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Two channels never show the panel; elsewhere the "tongyi" key written by TongYi keeps it
        // hidden on later starts.
        if (SDKManager.GetInstance().symbol == "XIAOMI" || SDKManager.GetInstance().symbol == "OPPO" || PlayerPrefs.GetInt("tongyi") == 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenYinSi()
    {
        Application.OpenURL("http://203.0.113.10:8001/privacy/privacy.html");
    }

    public void OpenYongHu()
    {
        Application.OpenURL("http://203.0.113.10:8001/privacy/user_agreement.html");
    }

    public void TongYi()
    {
        gameObject.SetActive(false);
        PlayerPrefs.SetInt("tongyi", 1);
    }

    public void BuTongYi()
    {
        Application.Quit();
    }
}
