/*
 * Fills a MouseOverText with this stage's level names once Campaign.Instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MouseOverSP : MonoBehaviour {

	public int stage;

	void Start(){
	    StartCoroutine(populate());
	}

	public System.Collections.IEnumerator populate(){

		while(!Campaign.Instance)
			yield return null;

		MouseOverText mot = GetComponent<MouseOverText>();
		string[] strings  = new string[Campaign.Instance.LevelsPerStage];
		int      k        = 0;
		// Takes LevelsPerStage consecutive entries; for example, 8 per stage at stage 2 covers
		// indices 16 to 23. Each entry is wrapped in a double quote and two single quotes.
		for (int i = Campaign.Instance.LevelsPerStage*stage; i < Campaign.Instance.LevelsPerStage*stage + Campaign.Instance.LevelsPerStage; i++)
			strings[k++] = ("\"" + Campaign.Instance.LevelList[i] + "''");
        mot.PopulatePhrases(strings);
 	}
}
