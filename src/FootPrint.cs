/*
 * An RPC recolours the footprint's material to the given red, green and blue.
 */
using UnityEngine;

public class FootPrint : MonoBehaviour {

	[RPC]
	void SetColor (float r, float g, float b) {
		GetComponent<MeshRenderer>().material.color = new Color(r, g, b);
	}
}
