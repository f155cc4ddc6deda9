using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class SaleButtonScript6 : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
			StartCoroutine(CheckInternet());
	}

	// Update is called once per frame
	void Update()
	{

	}

	IEnumerator CheckInternet()
	{
		UnityWebRequest www = UnityWebRequest.Get("http://www.ralvotro.com/uploads/1/5/8/3/15836288/sale.txt");
		www.SendWebRequest();

		// Polls each frame until the request completes. The text is only logged and kept in a
		// local variable.
		while (!www.isDone)
			yield return null;

		if (www.isDone && www.downloadedBytes > 0)
		{
			Debug.Log(www.downloadHandler.text);
			string show = www.downloadHandler.text;
		}
		else if (www.isDone && www.downloadedBytes == 0)
		{
			//show error message
			Debug.Log("Nothing");
		}
		www.Dispose();
	}
}
