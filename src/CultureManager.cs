using System.Collections.Generic;
using System.Globalization;

public static class CultureManager
{
    public static string Culturestring = string.Empty;

    public static int Locale = 0;

    public static Dictionary<string, Culturestring> TextList = new Dictionary<string, Culturestring>();

    /// <summary>
    /// Each new entry adds itself; calling this twice may add duplicate keys.
    /// </summary>
    public static void Populatestrings()
    {
        new Culturestring("New Level", "Spanish", "Noveau Monde", "German");
        new Culturestring("Load Level", "Spanish", "French", "German");
        new Culturestring("Delete Level", "S", "F", "G");
    }

    /// <summary>
    /// Locale stays at its previous value when the system language is none of these four.
    /// </summary>
    public static string Getstring(string str)
    {
        if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "en")
        {
            Locale = 0;
        }
        else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "es")
        {
            Locale = 1;
        }
        else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "fr")
        {
            Locale = 2;
        }
        else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "de")
        {
            Locale = 3;
        }
        return Culturestring;
    }
}
