/*
 * Each frame, casts a ray straight down up to 20 units and moves TargetSymbol to the hit point.
 * The symbol shows only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraneHookTarget6 : MonoBehaviour
{
	Transform ThisTransform;
	public Transform TargetSymbol;
	float RayCastDist = 20;
	
	void Awake()
	{
		ThisTransform = transform;
	}
	
	void OnEnable()
	{
		TargetSymbol.gameObject.SetActive(true);
	}
	
	void OnDisable()
	{
        // Skips a symbol that is already destroyed.
        if (TargetSymbol)
        {
            TargetSymbol.gameObject.SetActive(false);
        }
	}
	
	void Update()
	{
		RaycastHit h;
		Ray r = new Ray(ThisTransform.position, Vector3.down);
		
		if(Physics.Raycast(r, out h, RayCastDist))
		{
			TargetSymbol.position = h.point;
		}
	}
}
