/*
 * Toggles the active state of HiddenObjs once ten clicks land within three seconds of the first
 * click. Each further click in the same window toggles them again.
 */
using UnityEngine;
using System.Collections;

public class Debugger : MonoBehaviour, IDontPause
{
	public int ClicksIn3Secs;
	public float Timeleft = 3;
	public GameObject[] HiddenObjs;

	// Use this for initialization
	void Start()
	{

	}

	public void Click()
	{
		if (ClicksIn3Secs == 0)
		{
			StartCoroutine(watching());
		}

		ClicksIn3Secs++;
		if (ClicksIn3Secs >= 10)
		{
			foreach (var g in HiddenObjs)
			{
				g.SetActive(!g.activeInHierarchy);
			}
		}
	}

	IEnumerator watching()
	{
		do
		{
			Timeleft -= Time.deltaTime;
			yield return null;
		} while (Timeleft > 0);

		Timeleft = 3;
		ClicksIn3Secs = 0;
	}
}
