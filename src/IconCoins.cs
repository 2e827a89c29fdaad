/*
 * Runs in edit mode too, shifting this icon left as the coin text widens so the gap between them
 * stays fixed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IconCoins : MonoBehaviour {
	public GameObject QuantityCoins;
	private float widthStart;
	private float startPos;

	void OnEnable(){
		widthStart = QuantityCoins.GetComponent<EasyFontTextMesh> ().wordWidth;
		startPos = transform.localPosition.x;
	}

	void Update () {
		// If the width was 40 at enable and is 55 now, the icon sits 15 units left of its starting
		// x.
		transform.localPosition = new Vector3(startPos - (QuantityCoins.GetComponent<EasyFontTextMesh>().wordWidth - widthStart),transform.localPosition.y,transform.localPosition.z);
	}
}
