/*
 * Shop slot that, when clicked, applies a paint texture to a shared material and records the
 * choice in PlayerData. A slot whose object name matches the saved skin marks itself equipped on
 * load.
 */
using UnityEngine;

[System.Serializable]
public class ClothSlot : MonoBehaviour {
    public int paintID;
    public string paintName;
    public Texture2D paintTexture;
    public Material mat2Change;
    public bool equipped = false;

    private ShopManager shopManager;

    // Use this for initialization
    void Awake()
    {
        shopManager = Camera.main.GetComponent(typeof(ShopManager)) as ShopManager;

        if (PlayerData.skin == gameObject.name)
            equipped = true;
    }

    public void SetImage(Material newMat) {
        renderer.material = newMat;
    }

    public void Clicked() {
        // Slots drawn with alpha below 1 ignore clicks.
        if(renderer.material.color.a < 1)
            return;

        mat2Change.mainTexture = paintTexture;
        // Saves the slot's object name, which Awake compares on the next load.
        PlayerData.skin = gameObject.name;
        PlayerData.Save(shopManager.SaveProgress);
    }
}
