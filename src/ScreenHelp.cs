/*
 * Computes a design canvas 1334 units high whose width follows the screen's aspect ratio, plus its
 * scale relative to a 750 by 1334 layout.
 */
using UnityEngine;
public class ScreenHelp
{
	public float width;
	public float height;
	public float widthTimesBestScreen;
	public float heightTimesBestScreen;

	private bool isMove = false;

	public ScreenHelp()
	{
		this.width = 1334f * Screen.width / Screen.height;
		
		Debug.LogWarning ("Screen.height-->" + Screen.height);
		Debug.LogWarning ("width-->" + width + "--->>>");


		this.height = 1334f;
		// For a 1080 by 1920 screen, width is 750.375, so this ratio is about 1.0005;
		// heightTimesBestScreen is always 1.
		this.widthTimesBestScreen = this.width / 750f;
		this.heightTimesBestScreen = this.height / 1334f;
	}


}
