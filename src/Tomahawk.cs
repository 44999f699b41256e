/*
 * On a thrown tomahawk (GOP pool class 14): when it hits a player of the other team, the thrower's
 * client sends that player's index to the game server once (send_entattack).
 */
using UnityEngine;

public class Tomahawk : MonoBehaviour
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
		if (pobj == null || pobj.ownerid != PLC.cs.localID) return;

		GameClass.Player victim = PLC.cs.GetPlayer(collision.collider);
		GameClass.Player owner = PLC.cs.GetPlayer(pobj.ownerid);
		if (victim == null || owner == null || victim.team == owner.team) return;

		sent = true;
		Client.cs.send_entattack(pobj.uid, victim.index);
	}
}
