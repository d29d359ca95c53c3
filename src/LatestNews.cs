/*
 * Downloads a short news text when started and shows one headline on this element, picking the
 * desktop or mobile entry by platform. The matching URL goes to the attached OpenWebpage
 * component. On non-mobile platforms, once a desktop URL exists, hovering grows the element toward
 * MaxScale and leaving shrinks it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LatestNews : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public RectTransform Rect;
	public Text Text;
    public float MaxScale = 1.1f;
    private float scale = 1f;
    public float ScaleSpeed = .2f;
	private float scaleMod;

    public Color ColorNew = Color.red;
    public Color ColorOld = Color.gray;

	public string Date;
    public int iDateStamp;
	public string[] News;
	public string[] URL;

    private System.String strPermissible = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

	void Start () {
		if(!Rect)
			Rect = GetComponent<RectTransform>();
        StartCoroutine(LoadNews());
	}



    /// <summary>
    /// Returns true when no character of the string appears in strPermissible, so a line of only
    /// spaces or punctuation counts as blank.
    /// </summary>
    bool OnlyWhiteSpace(string str)
	{
        char[] charArray = str.ToCharArray();
        foreach(char c in charArray)
        {
            for (int i = 0; i < strPermissible.Length; i++ )
            {
                if (c == strPermissible[i]) return false;
            }
        }

        return true;
	}

    System.Collections.IEnumerator LoadNews()
    {
        float timestamp = Time.realtimeSinceStartup;
        WWW wwwNews = new WWW("http://www.studio.example/temp/unity/ctdv/ctdvnews.txt");
        // Waits at most three real-time seconds. A download still running after that is ignored,
        // and the text is not changed.
        while (!wwwNews.isDone && timestamp + 3 > Time.realtimeSinceStartup)
            yield return null;

        if (wwwNews.isDone && String.IsNullOrEmpty(wwwNews.error))
        {
            string news = wwwNews.text;
            // Splitting on each newline character leaves empty entries between CR and LF, and the
            // filter below drops them.
            string[] parse = news.Split(Environment.NewLine.ToCharArray());
            List<string> tempList = new List<string>();
            foreach (string s in parse)
                if (!String.IsNullOrEmpty(s) && !OnlyWhiteSpace(s))
                    tempList.Add(s);
            parse = tempList.ToArray();
            // Needs seven content lines, in this order: month, day, year, desktop news, mobile
            // news, desktop URL, mobile URL.
            if (parse.Length < 7)
                yield break;
            // A non-numeric field makes Convert throw, and an impossible day makes the DateTime
            // constructor throw; either one ends the coroutine before the text is set.
            int month = Convert.ToInt16(parse[0]);
            int day = Convert.ToInt16(parse[1]);
            int year = Convert.ToInt16(parse[2]);
            Date = (new System.DateTime(year, month, day)).ToString();
		    // Packs the date as year * 1000 + month * 100 + day. For example, year 10, month 4 and
		    // day 7 give 10407.
		    iDateStamp = year*1000;
		    iDateStamp += month*100;
		    iDateStamp += day;
            News = new string[2] { parse[3], parse[4] };
            URL = new string[2] { parse[5], parse[6] };
            print("URLs = \n" + URL[0] + "\n" + URL[1]);
            if (Application.isMobilePlatform)
            {
                Text.text = News[1];
            }
            else
            {
                Text.text = News[0];
            }

            string parsedResult = String.Empty;
            foreach (string s in parse)
                parsedResult += s + "\n";

            print("Complete parse result:\n\n" + parsedResult);

            int mobile = (Application.isMobilePlatform) ? 1 : 0;
            GetComponent<OpenWebpage>().webpage = Campaign.Strip(URL[mobile]);
        }
    }
	
	void Update () {
		// scaleMod stays 0 until the pointer first enters. After that, +1 or -1 moves the scale
		// between 1 and MaxScale at ScaleSpeed per second.
		scale += ScaleSpeed * Time.deltaTime * scaleMod;
		scale = Mathf.Clamp(scale, 1, MaxScale);
		Rect.localScale = Vector3.one * scale;
	}

    public void OnPointerClick(PointerEventData data)
    {
        int i = (Application.isMobilePlatform) ? 1 : 0;
        if (URL.Length > 0 && !String.IsNullOrEmpty(URL[i]))
        {
            SoundManager.PlayOnce("interfaceClick");
            OpenWebpage.RemoteOpen(URL[i]);
            print("i = " + i + "\nAttempting to open URL: " + URL[i]);
        }
    }

	public void OnPointerEnter(PointerEventData data) {
        if (!Application.isMobilePlatform && URL.Length > 0 && !String.IsNullOrEmpty(URL[0]))
        {
            scaleMod = 1;
        }
	}

	public void OnPointerExit(PointerEventData data) {
        if (!Application.isMobilePlatform && URL.Length > 0 && !String.IsNullOrEmpty(URL[0]))
        {
            scaleMod = -1;
        }
	}
}
