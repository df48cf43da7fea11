/*
 * A component that holds one integer, actionState, on a bear's object.
 */
using UnityEngine;

public class BearScript : MonoBehaviour {
	public int actionState;
}
