using UnityEngine;

/// <summary>
/// Behaviour with no logic; ShowChaPing does nothing.
/// </summary>
public class ShowAD : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ShowChaPing()
    {
    }
}
