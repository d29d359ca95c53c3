/*
 * GetString records the current culture's language as a Locale index: en gives 0, es 1, fr 2 and
 * de 3.
 */
using System.Collections.Generic;
using System.Globalization;

public static class CultureManager
{
    public static string CultureString = string.Empty;

    public static int Locale = 0;

    public static Dictionary<string, CultureString> TextList = new Dictionary<string, CultureString>();

    public static void PopulateStrings()
    {
        new CultureString("New Level", "Spanish", "Noveau Monde", "German");
        new CultureString("Load Level", "Spanish", "French", "German");
        new CultureString("Delete Level", "S", "F", "G");
    }

    public static string GetString(string str)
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
        // Any other language leaves Locale at its previous value, which is 0 until one of the
        // branches above has run.
        return CultureString;
    }
}
