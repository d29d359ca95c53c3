public class CultureString
{
	/// <summary>
	/// Indexed by CultureManager.Locale: English, Spanish, French, German.
	/// </summary>
	public string[] Text;

	public CultureString(string english, string spanish, string french, string german)
	{
		Text = new string[] { english, spanish, french, german };
		CultureManager.TextList.Add(english, this);
	}
}
