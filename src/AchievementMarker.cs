/*
 * Creates named marker objects that carry loose values of several kinds for other code to fill,
 * plus a Timer that grows by frame time each Update while it is switched on through Create or
 * SetTimer.
 */
using UnityEngine;

public class AchievementMarker : MonoBehaviour {

    public float Timer;
    internal bool isTimer;

    public int Int;
    public float Float;
    public bool Bool;
    public LevelObject2 LevelObject2;
    public Critter2 Critter2;
    public object Generic;

    // Update is called once per frame
    void Update()
    {
        if (isTimer)
        {
            Timer += Time.deltaTime;
        }
    }

    public void SetTimer(bool enable)
    {
        isTimer = enable;
    }

    public static AchievementMarker Create(string name, bool isTimer = false)
    {
        GameObject mark = new GameObject(name);
        LevelLoader.Grab(mark);
        AchievementMarker marker = mark.AddComponent<AchievementMarker>();
        marker.isTimer = isTimer;
        return marker;
    }
}
