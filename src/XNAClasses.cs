/*
 * TextSize measures string widths by setting a TextMesh's text and reading its renderer bounds,
 * caching each character's width. It restores the mesh text after each measurement. CrossInput has
 * no behaviour.
 */
using UnityEngine;
using System.Collections;
using Extensions;
using Object = UnityEngine.Object;

public class CrossInput : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

public class TextSize
{
    private Hashtable dict;
    private TextMesh textMesh;
    private Renderer renderer;

    public TextSize(TextMesh tm)
    {
        textMesh = tm;
        renderer = tm.GetComponent<Renderer>();
        dict = new Hashtable();
        getSpace();
    }

    /// <summary>
    /// Space width is the width of "a a" minus two widths of "a"; with "a" at 0.5 and "a a" at 1.3,
    /// it is 0.3.
    /// </summary>
    private void getSpace()
    {
        string str = textMesh.text;
        textMesh.text = "a";
        float a = renderer.bounds.size.x;
        textMesh.text = "a a";
        float b = renderer.bounds.size.x - a * 2;
        MonoBehaviour.print("char< > " + b);

        dict.Add(' ', b);
        dict.Add('a', a);

        textMesh.text = str;
    }

    /// <summary>
    /// Sums cached single-character widths, measuring and caching unknown characters along the way,
    /// so spacing between characters other than spaces isn't measured.
    /// </summary>
    public float GetTextWidth(string s)
    {
        char[] arr = s.ToCharArray();
        float f = 0;
        char c;
        string str = textMesh.text;
        for (int i = 0; i < arr.Length; i++)
        {
            c = arr[i];
            if (dict.ContainsKey(c))
            {
                f += (float)dict[c];
            }
            else
            {
                textMesh.text = string.Empty + c;
                float d = renderer.bounds.size.x;
                dict.Add(c, d);
                f += d;
            }
        }

        textMesh.text = str;

        return f;
    }

    /// <summary>
    /// Both properties measure the mesh's current text; height comes straight from the renderer
    /// bounds.
    /// </summary>
    public float width { get { return GetTextWidth(textMesh.text); } }
    public float height { get { return renderer.bounds.size.y; } }
}
