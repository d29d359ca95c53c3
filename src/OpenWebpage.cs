/*
 * Opens web pages from the UI. Both Open overloads end in RemoteOpen, which passes the address
 * through Campaign.Strip, logs it, and hands it to Application.OpenURL on every platform except
 * the Linux player, where it only logs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class OpenWebpage : MonoBehaviour {

    public string appInfo;
    public string webpage;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Open(string webpage) {
        RemoteOpen(webpage);
    }

    public void Open() {
        // The coroutine's body up to its first yield runs inside StartCoroutine, so the page opens
        // during this call.
        StartCoroutine(open());
    }

    System.Collections.IEnumerator open() {
        Open(webpage);
        yield return null;
    }

    public static void RemoteOpen(string webpage) {
        webpage = Campaign.Strip(webpage);

        print("Attempting to open webpage: " + webpage);

        if(Application.platform != RuntimePlatform.LinuxPlayer) {
            Application.OpenURL(webpage);
        } else {
            print("(Linux handling. Let's see if we crash something.)");
        }
    }

    public static void OpenWorkshopLevelIcon(string path) {
        path = Campaign.Strip(path);
        print("Can't open workshop URL, Couldn't find a PID for the file at path: " + path);
    }
}
