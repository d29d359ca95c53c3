/*
 * Opens web pages through Application.OpenURL, including one fixed purchase page.
 */
using UnityEngine;

public static class PCOperations
{
	public static void OpenWebpage(string url)
	{
		Application.OpenURL(url);
	}

	public static void OpenWebpageForBuying()
	{
		OpenWebpage("http://www.studio.example");
	}
}
