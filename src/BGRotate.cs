/*
 * Spins the object slowly about its z axis once StarRotate shows it, and stops the spin and hides
 * it again when Dis is called.
 */
using System.Collections;
using UnityEngine;
using LitJson;
using Random = UnityEngine.Random;

public class BGRotate : MonoBehaviour
{
    public float ttt;
    /// <summary>
    /// 不随玩家移动而移动的背景
    /// </summary>
	public void StarRotate()
	{
	    gameObject.SetActive(true);
	    StartCoroutine("RotateBg");
	}

    IEnumerator RotateBg()
    {
        while (true)
        {
            // Turns 35 degrees per second, scaled by frame time so the speed does not depend on
            // the frame rate.
            transform.Rotate(new Vector3(0, 0, Time.deltaTime * -35));
            yield return null;
        }
    }

    public void Dis()
	{
        
	    this.StopAllCoroutines();
        gameObject.SetActive(false);
	}
}
