using UnityEngine;

/// <summary>
/// Zapper attack: only shows the zapper object; the boss itself does nothing more for this type.
/// </summary>
public class HB_Zapper : HB_DefaultAttack {

    public GameObject Zapper;

    new void Start() {
        Zapper.SetActive(true);
    }

    // Update is called once per frame
    void Update() {

    }
}
