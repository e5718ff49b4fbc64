/*
 * Shop slot for a primary weapon: a click opens a buy or equip confirmation through ShopManager,
 * and the chosen callback updates PlayerData and saves. Whether the price label is active decides
 * which path a click takes.
 */
using UnityEngine;

[System.Serializable]
public class GunSlot : MonoBehaviour {
    public TextMesh priceText;
    public int price;
    public int weaponID; 
    public string gunName;
    public GameObject gun1, gun2;
    public bool equipped = false;

    private ShopManager shopManager;

    // Use this for initialization
    void Start()
    {
        shopManager = Camera.main.GetComponent(typeof(ShopManager)) as ShopManager;

        if (PlayerData.primary == gameObject.name)
            equipped = true;
    }

    public void SetImage(Material newMat) {
        renderer.material = newMat;
    }

    public void Clicked() {
        if(renderer.material.color.a < 1)
            return;

        if(priceText.gameObject.activeInHierarchy)
            shopManager.ShowConfirmation("BUY THIS GUN\n"+"FOR " + priceText.text.Replace("BUY FOR ", string.Empty), (Gun)gun1.GetComponent(typeof(Gun)), Buy, null);
        else
            shopManager.ShowConfirmation("EQUIP THIS GUN", (Gun)gun1.GetComponent(typeof(Gun)), Equip, null);
    }

    void Buy() {
        // A purchase hides the price label so later clicks take the equip path, then deducts cash
        // and equips at once.
        if(price <= PlayerData.cash) {
            priceText.gameObject.SetActive(false);
            PlayerData.cash -= price;
            PlayerData.ownedPrimary.Add(gunName);

            Equip();
        } else {
            shopManager.ShowNotEnoughBP();
        }
    }

    void Equip() {
        PlayerData.primary = gameObject.name;
        PlayerData.Save(shopManager.SaveProgress);
    }

}
