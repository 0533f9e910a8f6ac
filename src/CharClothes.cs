/*
 * Holds Inspector references to the character's body and hair texture objects.
 */
using UnityEngine;

public class CharClothes : MonoBehaviour {
	public GameObject charBodyTexture;
	public GameObject charHairTexture;
}
