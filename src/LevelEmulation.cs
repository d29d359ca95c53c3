/*
 * Copies the inspector-set Colors array into a newly created CTIngame.ColorList when the component
 * wakes, and publishes this component as the static Instance.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class LevelEmulation : MonoBehaviour
{
    public Color[] Colors;

    public static LevelEmulation Instance;

    void Awake()
    {
        Instance = this;

        CTIngame.ColorList = new List<Color>();

        for(int a = 0; a < Colors.Length; a++)
        {
            CTIngame.ColorList.Add(Colors[a]);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
