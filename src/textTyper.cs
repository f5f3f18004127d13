/*
 * Replays the Text's initial content one character every letterPause seconds: Start stores and
 * clears it, then a coroutine appends each letter in turn.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class textTyper : MonoBehaviour {
    private string message;
    public Text textComp;
    public float letterPause = 0.2f;
	private int cpt;
    // Use this for initialization
	
	
    void Start () {
        message = textComp.text;
        textComp.text = "";
        StartCoroutine(TypeText());
    }

    IEnumerator TypeText()
    {
        print("TypeText:" + cpt++);
        foreach (char letter in message.ToCharArray())
        {
            textComp.text += letter;
            yield return new WaitForSeconds(letterPause);
        }
    }
}
