/*
 * Tags a GameObject with a spell type set in the inspector.
 */
using UnityEngine;

public class SpellInfo : MonoBehaviour {
	public AnimalDefine.eSpellType type;
}
