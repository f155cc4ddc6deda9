/*
 * Sets the renderer's material colour fully opaque on enable, then lowers alpha by fadeSpeed per
 * second each frame. At 0.3 the fade takes about 3.3 seconds, after which the object deactivates
 * itself.
 */
using System.Collections;
using UnityEngine;

public class CamScreenFade6 : MonoBehaviour{

public Renderer ThisRenderer;
public float fadeSpeed = 0.3f;
Color FadeColor;

void OnEnable(){
FadeColor = ThisRenderer.material.color;
FadeColor.a = 1;
ThisRenderer.material.color = FadeColor;
StartCoroutine( FadeToClear() );
}

IEnumerator FadeToClear(){
	while(FadeColor.a > 0f){
	FadeColor.a -= fadeSpeed * Time.deltaTime;
	ThisRenderer.material.color = FadeColor;
	yield return null;
	}
gameObject.SetActive(false);
}
void FadeToBlack(){

}
}
