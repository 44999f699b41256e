/*
 * On a thrown grenade (GOP pool class 12): plays the bounce sound through the grenade's AudioSource
 * whenever it hits something. GOP itself sends its position when the fuse runs out.
 */
using UnityEngine;

public class Grenade : MonoBehaviour
{
	private AudioSource src;
	private AudioClip sBounce;

	void Awake()
	{
		src = GetComponent<AudioSource>();
		sBounce = Resources.Load("Sounds/grenade_bounce") as AudioClip;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (src == null) return;
		src.volume = GUIOptions.volume;
		src.PlayOneShot(sBounce);
	}
}
