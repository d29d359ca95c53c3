/*
 * Menu action that sets the loading-screen text, waits for any camera transition to end, then
 * downloads a level XML with a three-second real-time limit. A finished, error-free download is
 * deserialized into a Level and loaded. A timeout, an error or a null result goes to
 * LevelLoader.FailToLoad.
 */
using UnityEngine;
using System.Collections;

public class LoadLOTW : MenuAction {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void Init()
    {
        StartCoroutine(init());
    }

    private System.Collections.IEnumerator init()
    {
        LevelLoader.SetLoadingScreenText("The Level of the Week", false);

        while (CamTransition.IsTransitioning)
            yield return null;

        float timestamp = Time.realtimeSinceStartup;
        Level level = null;
        WWW www = new WWW("http://www.studio.example/temp/unity/ctdv/lotw.xml");
        while (!www.isDone && timestamp + 3 > Time.realtimeSinceStartup)
            yield return null;

        if (www.isDone && string.IsNullOrEmpty(www.error))
            level = CTMain.DeserializeFromText<Level>(www.text);

        if (level != null)
            LevelLoader.LoadLevel(level);
        else
            LevelLoader.FailToLoad("Level of the Week\n\n(Internet connection required)");
    }
}
