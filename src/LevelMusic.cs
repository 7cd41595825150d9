/*
 * Pairs an audio clip with a level number and has no behaviour of its own.
 */
using UnityEngine;

public class LevelMusic : MonoBehaviour {
	public AudioClip clip;
	public int levelId;
}
