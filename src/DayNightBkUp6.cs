/*
 * Runs a looping day-night cycle. Start caches the sun transform, the components and materials
 * under the assigned parents, and the scene's starting ambient intensity, then starts one
 * coroutine. Each frame, the coroutine applies the current values to the sun and ambient light and
 * advances currentTimeOfDay by deltaTime / secondsInFullDay. The day fraction picks a phase that
 * ramps or holds sun intensity and steps ambient light. On entering dawn or night, it calls
 * DoDaySettings or DoNightSettings once, guarded by the DayActive and NightActive flags, to toggle
 * the city lights and the material emission.
 */
using System.Collections;
using UnityEngine;

public class DayNightBkUp6 : MonoBehaviour
{
	public Light sun;
	Transform SunT;
	public Transform AllAICarRoutesObject;
	AICarRoute6[] AllAICarsScripts;
	public GameObject AllCityLightsObject;

	public Transform AllTreesObject;
	Material[] AllTrees;
	public Transform AllCloudsObject;
	Material[] AllClouds;
	float EnviorenmentIntensity = 0.8f;

	public float secondsInFullDay = 120f;
	[Range(0f, 1f)] public float currentTimeOfDay;

	[HideInInspector]
	float timeMultiplier = 1f;

	float CurrentIntensity;

	bool NightActive;
	bool DayActive;

    void Start()
	{
		// The scene's current ambient value replaces the 0.8 default, so the dawn and night steps
		// start from it.
		EnviorenmentIntensity = RenderSettings.ambientIntensity;
		SunT = sun.transform;
		int totalchildren = AllAICarRoutesObject.childCount;
		AllAICarsScripts = new AICarRoute6[totalchildren];
		for (int i = 0; i < totalchildren; i++)
        {
			AllAICarsScripts[i] = AllAICarRoutesObject.GetChild(i).gameObject.GetComponent<AICarRoute6>();
		}

		int totaltreechildren = AllTreesObject.childCount;
		AllTrees = new Material[totaltreechildren];
		for (int i = 0; i < totaltreechildren; i++)
		{
			// Renderer.material gives each renderer its own material instance, so the emission
			// changes later affect only these objects.
			AllTrees[i] = AllTreesObject.GetChild(i).gameObject.GetComponent<Renderer>().material;
		}

		int totalcloudchildren = AllCloudsObject.childCount;
		AllClouds = new Material[totalcloudchildren];
		for (int i = 0; i < totalcloudchildren; i++)
		{
			AllClouds[i] = AllCloudsObject.GetChild(i).gameObject.GetComponent<Renderer>().material;
		}

		StartCoroutine(StartWork());
    }

    void UpdateSun()
	{
		// A full day maps to one turn around X, so 0.25 gives 90 degrees.
		SunT.localRotation = Quaternion.Euler((currentTimeOfDay * 360f), 0f, 0f);
		sun.intensity = CurrentIntensity;
		RenderSettings.ambientIntensity = (EnviorenmentIntensity);
	}

	IEnumerator StartWork()
    {
		while (true)
        {
			// Sun intensity moves eight times faster than the clock. With 120 seconds per day, the
			// 0.12-long dawn lasts 14.4 seconds and raises intensity by about 0.96 before the hold
			// phase sets it to 1.
			float intensitymultiplier = (Time.deltaTime / secondsInFullDay) * 8f;
			// The sun is updated before time advances, so each frame shows the values computed on
			// the previous frame.
			UpdateSun();
			currentTimeOfDay += (Time.deltaTime / secondsInFullDay) * timeMultiplier;
			if (currentTimeOfDay >= 1)
			{
				currentTimeOfDay = 0;
			}

			if (currentTimeOfDay >= 0f && currentTimeOfDay < 0.12f)
			{
				if (CurrentIntensity < 1f)
				{
					CurrentIntensity += intensitymultiplier;
				}
				if (EnviorenmentIntensity < 0.8f)
				{
					// Ambient changes by a fixed 0.01 per frame, so its speed depends on frame
					// rate: going from 0.4 to 0.8 takes about 40 frames.
					EnviorenmentIntensity += 0.01f;
				}

				if (DayActive == false)
				{
					DoDaySettings();
				}
			}
			else if (currentTimeOfDay >= 0.12f && currentTimeOfDay <= 0.38f)
			{
				if (CurrentIntensity != 1f)
				{
					CurrentIntensity = 1f;
				}
			}
			else if (currentTimeOfDay > 0.38f && currentTimeOfDay <= 0.5f)
			{
				if (CurrentIntensity > 0f)
				{
					CurrentIntensity -= intensitymultiplier;
				}
			}
			else if (currentTimeOfDay > 0.5f)
			{
				if (CurrentIntensity != 0f)
				{
					CurrentIntensity = 0f;
				}
				if (EnviorenmentIntensity > 0.4f)
				{
					EnviorenmentIntensity -= 0.01f;
				}

				if (NightActive == false)
				{
					DoNightSettings();
				}
			}

			yield return null;
		}
    }

	void DoNightSettings()
    {
		if (NightActive == true)
			return;
		DayActive = false;
		NightActive = true;

		AllCityLightsObject.SetActive(true);

		// The conversion from Color to Color32 turns 0.16 into about 41 of 255.
		Color32 TreeGlowColor = new Color(0.16f, 0.16f, 0.16f, 0f);
		foreach (Material MaterialItem in AllTrees)
		{
			MaterialItem.SetColor("_Emission", TreeGlowColor);
		}

		Color32 CloudGlowColor = new Color(0.16f, 0.16f, 0.16f, 1f);
		foreach (Material MaterialItem in AllClouds)
		{
			MaterialItem.SetColor("_Emission", CloudGlowColor);
		}
	}

	void DoDaySettings()
    {
		if (DayActive == true)
			return;
		NightActive = false;
		DayActive = true;

		AllCityLightsObject.SetActive(false);

		Color32 TreeGlowColor = new Color(0.32f, 0.32f, 0.32f, 0f);
		foreach (Material MaterialItem in AllTrees)
		{
			MaterialItem.SetColor("_Emission", TreeGlowColor);
		}

		Color32 CloudGlowColor = Color.white;
		foreach (Material MaterialItem in AllClouds)
		{
			MaterialItem.SetColor("_Emission", CloudGlowColor);
		}
	}
}
