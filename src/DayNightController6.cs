/*
 * Sets scene lighting from the stored TimeSettings value: 0 is a fixed day preset, 1 is a fixed
 * night preset and 2 is a running cycle. In cycle mode a coroutine advances currentTimeOfDay every
 * frame, turns the sun and ramps sun and ambient intensity. On entering day or night it also
 * switches city lights, AI car headlights, tree emission and cloud colour. Switching away from the
 * cycle saves its state, so returning to it resumes there.
 */
using System.Collections;
using UnityEngine;

public class DayNightController6 : MonoBehaviour {

[HideInInspector]
public float SunIntensity = 0f;
[HideInInspector]
public float EnviorenmentIntensity = 0.8f;
public Light sun;
private Transform SunT;
public Transform AllAICarRoutesObject;
private AICarRoute6[] AllAICarsScripts;
public GameObject AllCityLightsObject;
public Transform AllTreesObject;
private Material[] AllTrees;
public Clouds6 CloudsScript;
[HideInInspector]
public int secondsInFullDay = 1200;
/// <summary>
/// UpdateSun turns this into sun pitch, so 0.25 gives 90 degrees, and StartWork treats values above
/// 0.5 as night.
/// </summary>
[Range(0,1)]
public float currentTimeOfDay = 0.13f;
[HideInInspector]
private float timeMultiplier = 1f;
/// <summary>
/// These flags keep the day and night switches to one run per change of phase.
/// </summary>
private bool NightActive = false;
private bool DayActive = false;

void Start () {
EnviorenmentIntensity = RenderSettings.ambientIntensity;
SunT = sun.transform;
int AllAICarsCount = AllAICarRoutesObject.childCount;
AllAICarsScripts = new AICarRoute6[AllAICarsCount];
	for (int x=0; x < AllAICarsCount; x++){
	AllAICarsScripts[x] = AllAICarRoutesObject.GetChild(x).gameObject.GetComponent<AICarRoute6>();
	}
int AllTreesCount = AllTreesObject.childCount;
AllTrees = new Material[AllTreesCount];
	for (int x=0; x < AllTreesCount; x++){
	// Renderer.material gives each tree its own material instance, so the emission changes affect
	// only these copies.
	AllTrees[x] = AllTreesObject.GetChild(x).gameObject.GetComponent<Renderer>().material;
	}
// Reapplies the stored setting with no previous one, so a stored 2 loads the saved cycle without
// saving the scene's defaults over it.
ChangeTimeSettings(-1, PlayerPrefs.GetInt("TimeSettings", 0));
}
void UpdateSun(){
SunT.localRotation = Quaternion.Euler((currentTimeOfDay * 360f), 60f, 0);
sun.intensity = SunIntensity;
RenderSettings.ambientIntensity = EnviorenmentIntensity;
}

IEnumerator StartWork(){
float SunIncreaseValue;
	while (true){
	// At 1200 seconds the sun rises 8/1200 per second, so 0 to 1 takes 150 seconds (about 0.125 of
	// the cycle); the 0.38 to 0.5 span then drops it by about 0.96.
	SunIncreaseValue = (Time.deltaTime / secondsInFullDay) * 8; //8 is the amount of hours from 4Am to Midnight
	UpdateSun();

	currentTimeOfDay += (Time.deltaTime / secondsInFullDay) * timeMultiplier;
    	// Wrapping to 0 lands in the first branch, which turns the day settings back on.
    	if (currentTimeOfDay >= 1){
        currentTimeOfDay = 0;
		}
    
    	if (currentTimeOfDay < 0.12f){
		//Day
            if (SunIntensity < 1f){
            	SunIntensity += SunIncreaseValue;
        	}
            if (EnviorenmentIntensity < 0.8f){
            	// Ambient moves 0.01 per frame, not per second, so going from 0.4 to 0.8 takes 40
            	// frames.
            	EnviorenmentIntensity += 0.01f;
        	}
            if (!DayActive){
            	DoDaySettings();
        	}
    	} else if (currentTimeOfDay >= 0.12f && currentTimeOfDay <= 0.38f ){
		//Day
            if (SunIntensity != 1f){
            	SunIntensity = 1f;
        	}
        } else if (currentTimeOfDay > 0.38f && currentTimeOfDay <= 0.5f ){
		//Day
            if (SunIntensity > 0f){
            // At exactly 0.5 this branch still applies; night starts only above 0.5, the same
            // split LoadAllTimeSettings uses.
            SunIntensity -= SunIncreaseValue;
        	}
        } else if (currentTimeOfDay > 0.5f){
		//Night
            if (SunIntensity != 0f){
            	SunIntensity = 0f;
        	}
            if (EnviorenmentIntensity > 0.4f){
            	EnviorenmentIntensity -= 0.01f;
        	}
            if (!NightActive){
            	DoNightSettings();
        	}
    	}
    yield return null;
	}
}
void DoNightSettings(){
	if (NightActive){
	return;
	}
DayActive = false;
NightActive = true;
AllCityLightsObject.SetActive(true);
	foreach (AICarRoute6 AICarRouteScript in AllAICarsScripts){ 
	AICarRouteScript.SwitchHeadLights(true);
	}
Color32 TreeColorSt = new Color(0.1f, 0.1f, 0.1f, 0f);
	foreach (Material TreeMats in AllTrees){
	TreeMats.SetColor("_Emission", TreeColorSt);
	}
CloudsScript.ChangeColour(new Color(0.07f, 0.07f, 0.07f, 1f));
}
void DoDaySettings(){
	if (DayActive){
	return;
	}
NightActive = false;
DayActive = true;
AllCityLightsObject.SetActive(false);
	foreach (AICarRoute6 AICarRouteScript in AllAICarsScripts){ 
	AICarRouteScript.SwitchHeadLights(false);
	}
Color32 TreeColorSt = new Color(0.34f, 0.34f, 0.34f, 0f);
	foreach (Material TreeMats in AllTrees){
	TreeMats.SetColor("_Emission", TreeColorSt);
	}
CloudsScript.ChangeColour(Color.white);
}
public void ChangeTimeSettings(int PreviousTimeSetting, int NewTimeSetting){
// Stops the StartWork loop first, so it cannot overwrite the fixed values applied below.
StopAllCoroutines();
	if (PreviousTimeSetting == 2){
	SaveAllTimeSettings();
	}
// The mode is stored before it is applied; values other than 0, 1 or 2 are stored but change
// nothing else.
PlayerPrefs.SetInt("TimeSettings", NewTimeSetting);
	if (NewTimeSetting == 0){ //Day
    SunT.localRotation = Quaternion.Euler(36f, -108f, 0);
    sun.intensity = 1f;
    RenderSettings.ambientIntensity = 0.8f;
    DoDaySettings();
	} else if (NewTimeSetting == 1){ //Night
    SunT.localRotation = Quaternion.Euler(190.8f, 0, 0);
    sun.intensity = 0f;
    RenderSettings.ambientIntensity = 0.4f;
    DoNightSettings();
	} else if (NewTimeSetting == 2){ //Standard
    LoadAllTimeSettings();
    StartCoroutine( StartWork() );
	}
}
public void SaveAllTimeSettings(){
PlayerPrefs.SetFloat("CurrDayTime", currentTimeOfDay);
PlayerPrefs.SetFloat("CurrSunIntensity", SunIntensity);
PlayerPrefs.SetFloat("CurrEnviorenmentIntensity", EnviorenmentIntensity);
}
void LoadAllTimeSettings(){
currentTimeOfDay = PlayerPrefs.GetFloat("CurrDayTime", 0.13f);
SunIntensity = PlayerPrefs.GetFloat("CurrSunIntensity", 1f);
EnviorenmentIntensity = PlayerPrefs.GetFloat("CurrEnviorenmentIntensity", 0.4f);
	if (currentTimeOfDay <= 0.5f){
    DoDaySettings();
	} else if (currentTimeOfDay > 0.5f){
    DoNightSettings();
	}
}
}
