/*
 * Shows a label with a count that is tinted by that count, eases upward and then hides itself.
 * Show activates the object, places it, sets the text and restarts the movement coroutine, which
 * deactivates the object after about one second. OnDisable then resets the position for the next
 * call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class TextMove : MonoBehaviour {

	private Transform thisTrans;
	private Text thisText;
	private Text count;

	private Vector2 startPos;
	private Vector2 targetPos;

	private Color thiscolor;

	void Awake(){
		thisTrans = transform;

		startPos = new Vector2 (-9.7f, 130f);
		targetPos = new Vector2 (-9.7f, 300f);

		thisText = thisTrans.GetComponent<Text> ();
		// Needs a child named "Count" that has a Text component.
		count = thisTrans.Find ("Count").GetComponent<Text> ();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show(int _count, Transform tempTrans = null){
		gameObject.SetActive (true);

		if (tempTrans != null) {
			thisTrans.localPosition = new Vector2 (tempTrans.localPosition.x, 130f);
		}
		// The target is 270 units above the current position, so y goes from 130 to 400.
		targetPos = thisTrans.localPosition + new Vector3 (0f, 270f, 0f);
		thisText.text = LanguageHelper.SetLanguage ("HollowShot");

		// Stopping first keeps a repeated Show from running two movement loops at once.
		StopCoroutine ("IETestMove");
		StartCoroutine ("IETestMove");

		thiscolor = new Color (0.384f, 0.169f, 0.051f);

		switch (_count) {
		case 2:
			thiscolor = new Color (1f, 0.961f, 0.365f);
			break;
		case 3:
			thiscolor = new Color (1f, 0.816f, 0.071f);
			break;
		case 4:
			thiscolor = new Color (0.871f, 0.42f, 0.086f);
			break;
		case 5:
			thiscolor = new Color (0.663f, 0.11f, 0.114f);
			break;
		default:
			break;
		}

		thisText.color = thiscolor;
		count.color = thiscolor;
		count.text = "X" + _count.ToString ();
	}

	IEnumerator IETestMove(){
		float temp = 0f;
		while (temp < 1f) {
			temp += Time.deltaTime;
			// Each frame closes 8% of the remaining gap, so the label slows down as it nears the
			// target.
			thisTrans.localPosition = Vector2.Lerp (thisTrans.localPosition, targetPos, 0.08f);
			yield return null;
		}

		gameObject.SetActive (false);
	}

	void OnDisable(){
		thisTrans.localPosition = startPos;
		targetPos = startPos + new Vector2 (0f, 270f);
	}
}
