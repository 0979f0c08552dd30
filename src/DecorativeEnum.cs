/*
 * Tags a game object with a DecorationNames value set in the inspector.
 */
using UnityEngine;

public class DecorativeEnum : MonoBehaviour {

	public DecorationNames decoName;

}
