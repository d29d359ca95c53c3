/*
 * Keeps a static registry of level-name tokens. Each constructor call appends the new token to
 * Tokens, and Delete removes the first token whose name and Deleting flag both match.
 */
using System.Collections.Generic;
using UnityEngine;

public class Token
{
    public bool Deleting;

    public string LevelName = string.Empty;

    public Token(string levelName, bool isDeleting)
    {
        LevelName = levelName;
        Deleting = isDeleting;
        // Constructing a token is enough to register it. Tokens with the same name and flag are
        // all kept, and each Delete call removes one of them.
        Tokens.Add(this);
    }

    public static List<Token> Tokens = new List<Token>();

    public static void Delete(string levelName, bool isDeleteRoutine)
    {
        MonoBehaviour.print("++++++++++++++++Token deleted: " + levelName.ToLower());

            for (int j = 0; j < Tokens.Count; j++)
            {

                MonoBehaviour.print("++++++++++++++++Comparing token: " + Tokens[j].LevelName + " to request: " + levelName);
                if (Tokens[j].LevelName == levelName && Tokens[j].Deleting == isDeleteRoutine)
                {

                    Tokens[j] = null;
                    Tokens.RemoveAt(j);
                    MonoBehaviour.print("++++++++++++++++Token found and deleted.");
                    return;
                }

            }
    }
}
