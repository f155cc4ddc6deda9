/*
 * Shows the saved CompanyName, or empty text, on this TextMeshPro.
 */
using UnityEngine;
using TMPro;

public class CompanyName6 : MonoBehaviour {

	void Start () {
	gameObject.GetComponent<TextMeshPro>().text = PlayerPrefs.GetString("CompanyName", "");
	}
}
