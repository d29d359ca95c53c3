/*
 * Draws the new-level text field and records key presses through Unity's immediate-mode GUI.
 * DrawNewLevelTextInput shows the field, and QuietCleanup allows focus only after Z is released.
 * OnGUI draws the field, sets RetrieveTextWithReturn on Return, and while bGetKeyPresses is true
 * stores the first key pressed this frame in LastKeyPressed. TurnOff hides the field and resets
 * its text.
 */
using UnityEngine;
using System.Collections;

public class GUIWrapper : MonoBehaviour
{
	public static GUIWrapper Instance;
	
	public GUISkin Skin;
	
	internal static string TextEntry = string.Empty;
	internal KeyCode[] validKeyCodes;
	public static bool RetrieveTextWithReturn;
	
	static bool bDrawNewLevelTextInput;
	public static bool bGetKeyPresses;
	
	public static KeyCode LastKeyPressed;
	internal bool SetFocus;
	
	void Start()
	{
		Instance = this;
		// Every KeyCode value, scanned in enum order when key presses are recorded.
		validKeyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
	}
	
	void Update()
	{
	
	}
	
	public static void DrawNewLevelTextInput(bool b)
	{
		Instance.Skin.textField.fontSize = (int)(24 * CTMain.ScreenFraction);
		bDrawNewLevelTextInput = b;
		Instance.enabled = true;	
		Instance.SetFocus = false;
		// Focus stays off until the coroutine sees Z released.
		Instance.StartCoroutine(Instance.QuietCleanup());
		Input.ResetInputAxes();
	}
	
	public static void TurnOff()
	{
		bDrawNewLevelTextInput = false;
		TextEntry = "Enter text";
		Instance.SetFocus = false;
	}
	
	IEnumerator QuietCleanup()
	{	
		while (Input.GetKey(KeyCode.Z) == true)
		{
			yield return null;
		}
		SetFocus = true;
	}
	
	void OnGUI()
	{
		GUI.skin = Instance.Skin;
		if (bDrawNewLevelTextInput == true)
		{
			Event e = Event.current;
			if (e.keyCode == KeyCode.Return)
			{
				// This flag is only ever set here, never cleared.
				RetrieveTextWithReturn = true;
			}
			
			GUI.SetNextControlName("textbox1");
			TextEntry = GUI.TextField(new Rect(Screen.width * 0.335f, Screen.height * 0.475f, Screen.width * 0.33f, Screen.height * 0.05f), TextEntry);
			GUI.SetNextControlName(string.Empty);
		
			// Focus is also dropped while Z is held down, even after the coroutine has finished.
			if (SetFocus && !Input.GetKey(KeyCode.Z))
			{
				GUI.FocusControl("textbox1");
			}
			else
			{
				GUI.FocusControl(string.Empty);
			}
		}
		
		if (bGetKeyPresses == true)
		{
			for (int i = 0; i < validKeyCodes.Length; i++)
			{
				if (Input.GetKeyDown(validKeyCodes[i]))
				{
					print(validKeyCodes[i]);
					LastKeyPressed = validKeyCodes[i];
					// Records only the first matching key, in enum order.
					break;
				}
			}
		}
	}
}
