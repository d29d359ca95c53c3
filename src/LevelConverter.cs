/*
 * When the Convert button is clicked, reads one fixed level XML file, deserializes it into a
 * Level, and prints to the console the object count followed by each object's type, bounding
 * rectangle and position.
 */
using UnityEngine;

public class LevelConverter : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }

    void OnGUI() {
        if (GUI.Button(new Rect(0, Screen.height - 64, 128, 64), "Convert")) {
            string filename = CTMain.Instance.ApplicationDataPath + "/Resources/Levels/SP/Rainbow Road.xml";
            System.IO.FileStream s1 = System.IO.File.OpenRead(filename);
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Level));
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // A null resolver stops the reader from fetching any external DTD or entity that the
            // file refers to.
            settings.XmlResolver = null;
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(s1, settings);
            Level l = (Level)serializer.Deserialize(reader);
            print(l.ListAllObjects.Count);
            foreach(LevelObject lo in l.ListAllObjects) {
                print(lo.Type+" = "+lo.BoundingRect+" vs pos at "+lo.Position);
            }
            s1.Close();
        }
    }
}
