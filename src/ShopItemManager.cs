/*
 * Builds the shop's weapon and paint choices once in GameStart, then turns vertical mouse drags
 * into a wrapping selection index each frame. GameStart makes two hidden copies of every gun
 * prefab, one under each gun pod. It adds a GunSlot icon per gun in rows of three and a ClothSlot
 * per paint in one row. Update does nothing until GameStart has set shopManager, then runs
 * PaintShop or WeaponShop according to shopManager.shopState. WeaponShop also recolours every icon
 * each frame, showing the two guns of the equipped primary and fading icons by
 * shopManager.multiplier.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Shop/Shop Item Manager")]
[System.Serializable]
public class ShopItemManager : MonoBehaviour {

	public Gun[] guns;
	public GunSlot gunSlot;
	public ClothSlot[] paintSlot;
	public float dragSize;

	private Transform gunPodR;
	private Transform gunPodL;
	private int i;
	private ShopManager shopManager;
	private int index;
	private ArrayList gunIcons;
	private float clickSize;
	private float dragStart;
	private int indexStart;
	private Material mat;
	private Color equippedColor = new Color(200f, 200f, 200f);
	private Color unEquippedColor = new Color(100f, 100f, 100f);

	public void GameStart () {
		gunPodL = GameObject.Find("GunPodL").transform;
		gunPodR = GameObject.Find("GunPodR").transform;
		shopManager = GetComponent<ShopManager>();
		GunSlot slot = null;
		Gun gunCopy = null;
		gunIcons = new ArrayList();

		for (i = 0; i < guns.Length; i++) {
			// The left-pod copy is kept only in the slot, while guns[i] is replaced by the
			// right-pod instance, so later code reads the instantiated guns.
			gunCopy = (Gun)Instantiate(guns[i]);
			gunCopy.transform.parent = gunPodL;
			gunCopy.transform.localPosition = Vector3.zero;
			gunCopy.transform.localEulerAngles = Vector3.zero;
			gunCopy.gameObject.SetActive(false);
			gunCopy.transform.localScale = Vector3.one * 0.6f;

			guns[i] = (Gun)Instantiate(guns[i]);
			guns[i].transform.parent = gunPodR;
			guns[i].transform.localPosition = Vector3.zero;
			guns[i].transform.localEulerAngles = Vector3.zero;
			guns[i].gameObject.SetActive(false);
			guns[i].transform.localScale = Vector3.one * 0.6f;

			slot = (GunSlot)Instantiate(gunSlot);
			// Instantiated objects get a "(Clone)" suffix, and stripping it lets the slot name
			// match PlayerData.primary.
			slot.gameObject.name = guns[i].name.Replace("(Clone)", string.Empty);
			slot.transform.parent = shopManager.weaponGroup.transform;

			mat = guns[i].image;
			Color matColor = mat.color;
			// Only the first gun's image material starts opaque, and the others get alpha 0.25.
			matColor.a = i != 0 ? 0.25f : 1f;
			mat.color = matColor;

			// Owned or free guns hide the price label.
			if (PlayerData.ownedPrimary.Contains(guns[i].name) || guns[i].price == 0) {
				slot.priceText.gameObject.SetActive(false);
			}
			slot.gun1 = guns[i].gameObject;
			slot.gun2 = gunCopy.gameObject;
			slot.price = guns[i].price;
			slot.gunName = guns[i].name;
			slot.priceText.text = "BUY FOR " + guns[i].price + "BP";
			slot.transform.renderer.material = mat;

			slot.transform.localScale = new Vector3(0.25f, 0.25f, 1f);

			Vector3 pos = slot.transform.localPosition;
			// Three columns: i=0 gives x=0.8, i=1 gives 0.3, i=2 gives -0.2, then the pattern
			// repeats. Rows cover the first nine guns, and later ones keep the prefab's y.
			pos.x = 0.8f - i % 3 * 0.5f;
			pos.z = 0f;
			if (i < 3) {
				pos.y = 0.2f;
			} else if (i < 6) {
				pos.y = -0.06f;
			} else if (i < 9) {
				pos.y = -0.28f;
			}
			slot.transform.localPosition = pos;
			slot.transform.localEulerAngles = Vector3.zero;

			gunIcons.Add(slot);
			if (slot.gameObject.name == PlayerData.primary) {
				GunSlot icon = gunIcons[i] as GunSlot;
				icon.renderer.material.color = equippedColor * 0.02f;
				icon.gun1.SetActive(true);
				icon.gun2.SetActive(true);
			}
		}

		for (i = 0; i < paintSlot.Length; i++) {
			paintSlot[i] = (ClothSlot)Instantiate(paintSlot[i]);
			paintSlot[i].transform.parent = shopManager.paintGroup.transform;
			paintSlot[i].transform.localScale = new Vector3(0.1f, 0.167f, 1f);
			// Paint slots step 0.25 left from x=1.3, so slot 2 sits at 0.8.
			paintSlot[i].transform.localPosition = new Vector3(1.3f - i * 0.25f, -0.3f, 0f);
			paintSlot[i].transform.localEulerAngles = Vector3.zero;
			// Clicking the slot that matches the saved skin selects it at start.
			if (paintSlot[i].gameObject.name == PlayerData.skin) {
				paintSlot[i].Clicked();
			}
		}

		shopManager.DisableGroups();
	}

	public void PaintShop () {
		// Integer division: with 5 paints, clickSize is 72 pixels of drag per step.
		clickSize = 360 / paintSlot.Length;
		// Drags are read only once shopManager.multiplier has reached 1.
		if (!(shopManager.multiplier < 1)) {
			if (Input.GetMouseButtonDown(0)) {
				dragStart = Input.mousePosition.y;
				indexStart = index;
			}
			if (Input.GetMouseButton(0)) {
				dragSize = Input.mousePosition.y - dragStart;
			}
			if (Input.GetMouseButtonUp(0)) {
				// Release turns the drag into whole steps. Dragging up 150 pixels with clickSize
				// 72 rounds 2.08 to 2, so index 1 becomes -1, the loop lifts it to 4 with five
				// slots, and the modulo keeps it below the count.
				index -= Mathf.RoundToInt(dragSize / clickSize);
				while (index < 0) {
					index += paintSlot.Length;
				}
				index %= paintSlot.Length;
				dragSize = 0;
			}
		}
	}

	public void WeaponShop () {
		clickSize = 360 / guns.Length;
		if (!(shopManager.multiplier < 1)) {
			if (Input.GetMouseButtonDown(0)) {
				dragStart = Input.mousePosition.y;
				indexStart = index;
			}
			if (Input.GetMouseButton(0)) {
				dragSize = Input.mousePosition.y - dragStart;
			}
			if (Input.GetMouseButtonUp(0)) {
				index -= Mathf.RoundToInt(dragSize / clickSize);
				while (index < 0) {
					index += gunIcons.Count;
				}
				index %= gunIcons.Count;
				dragSize = 0;
			}
		}

		// Equipped state is re-applied every frame, so a change to PlayerData.primary shows
		// without rebuilding the icons.
		for (i = 0; i < guns.Length; i++) {
			GunSlot icon = gunIcons[i] as GunSlot;
			if (icon.gameObject.name == PlayerData.primary) {
				icon.renderer.material.color = equippedColor * 0.02f;
				icon.gun1.SetActive(true);
				icon.gun2.SetActive(true);
			} else {
				icon.renderer.material.color = unEquippedColor * 0.01f;
				icon.gun1.SetActive(false);
				icon.gun2.SetActive(false);
			}

			Color iconColor = icon.renderer.material.color;
			// Icon and price alpha follow shopManager.multiplier.
			iconColor.a = shopManager.multiplier;
			icon.renderer.material.color = iconColor;

			Color priceColor = icon.priceText.renderer.material.color;
			priceColor.a = shopManager.multiplier;
			icon.priceText.renderer.material.color = priceColor;
		}
	}

	public void Update () {
		if (shopManager == null) {
			return;
		}
		if (shopManager.shopState == State.paint) {
			PaintShop();
		}
		if (shopManager.shopState == State.weapon) {
			WeaponShop();
		}
	}
}
