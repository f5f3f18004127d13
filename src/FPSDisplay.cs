/*
 * Shows a smoothed frame rate in the top-left corner, with a font height of 2% of the screen
 * height read at Start.
 */
using UnityEngine;

 public class FPSDisplay : MonoBehaviour
 {
	float deltaTime; 
	int w, h;
	int calc;
     void Start() {
	w = Screen.width;
	h = Screen.height;
	calc = h * 2 / 100;   // ( for font Size)
     }
 
     void Update()
     {
	 // Moves 10% of the way toward each new frame time, which smooths out spikes.
	 deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
     }
     
     void OnGUI() {
	GUIStyle style = new GUIStyle();
	Rect rect = new Rect(0, 0, w, calc);
	
	style.alignment = TextAnchor.UpperLeft;
	style.fontSize = calc;
	style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
	float fps = 1.0f / deltaTime;
	string text = string.Format("{0:0.0}", fps);
	GUI.Label(rect, text, style);
     }
 }
