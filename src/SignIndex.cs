/*
 * Component holding one sign string on its GameObject.
 */
using UnityEngine;

public class SignIndex : MonoBehaviour {

	public string sign;

}
