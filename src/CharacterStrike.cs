/*
 * Exposes whether the character is mid-strike as a settable flag.
 */
using UnityEngine;

public class CharacterStrike : MonoBehaviour {
	public bool IsStriking { get; set; }
}
