/*
 * Shows a floating info marker that bobs on a sine of elapsed time around its start position, with
 * amplitude Bounce times BounceDamp. It saves its text as an InfoPoint message, and once Text is
 * set, each [p] in it becomes a line break.
 */
using UnityEngine;
using System.Collections;

public class InfoDialog : LevelObject2 {

    public string Text;
    float timer;
    internal new Transform transform;
    Vector3 pos;

    public float Bounce = 16f;
    public float BounceDamp = 1f;

    void Start() {
        transform = base.transform;
        pos = transform.position;
        StartCoroutine(FixText());
        GetComponentInChildren<ParticleSystem>().Play();
    }

    IEnumerator FixText() {
        while (string.IsNullOrEmpty(Text)) {
            yield return null;
        }
        while (Text.Contains("[p]")) {
            Text = Text.Replace("[p]", "\n");
        }
    }

    public override LevelObject GenerateType() {
        return new InfoPoint() {
            Message = Text
        };
    }

    // Update is called once per frame
    void Update() {
        timer += Time.deltaTime;
        transform.position = pos + (Vector3.up * Mathf.Sin(timer) * Bounce * BounceDamp);
    }
}
