/*
 * On a thrown contact grenade (GOP pool class 17): on its first collision after each throw, the
 * thrower's client sends its position to the game server, which detonates it there.
 */
using UnityEngine;

public class Contact : MonoBehaviour
{
	private bool sent = false;

	void OnEnable()
	{
		// pooled objects are thrown again: the uid and owner are set after this, read them on contact
		sent = false;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (sent) return;
		GameClass.PullObject pobj = GOP.Get(gameObject);
		if (pobj == null) return;
		sent = true;
		if (pobj.ownerid == PLC.cs.localID)
		{
			Client.cs.send_entpos(pobj.uid, transform.position);
		}
	}
}
