/*
 * On a thrown mine (GOP pool class 13): once it lies still, the thrower's client watches for a
 * living player of the other team within TRIGGER_DIST and sends that player's index to the game
 * server once (send_entattack), which sets the mine off.
 */
using UnityEngine;

public class Mine : MonoBehaviour
{
	private const float TRIGGER_DIST = 2f;
	private bool sent = false;
	private float armtime = 0;

	void OnEnable()
	{
		// pooled objects are thrown again: the uid and owner are set after this, read them in Update
		sent = false;
		armtime = Time.time + 0.5f;
	}

	void Update()
	{
		if (sent || Time.time < armtime) return;

		GameClass.PullObject pobj = GOP.Get(gameObject);
		if (pobj == null || pobj.rb == null) return;
		if (pobj.ownerid != PLC.cs.localID) return;
		if (pobj.rb.velocity.magnitude > 0.1f) return;

		GameClass.Player owner = PLC.cs.GetPlayer(pobj.ownerid);
		if (owner == null) return;

		for (int i = 0; i < PLC.MAX_PLAYERS; i++)
		{
			GameClass.Player p = PLC.cs.GetPlayer(i);
			if (p == null || p.po == null) continue;
			if (p.team == owner.team || p.health <= 0) continue;
			if (Vector3.Distance(p.currPos, transform.position) > TRIGGER_DIST) continue;

			sent = true;
			Client.cs.send_entattack(pobj.uid, i);
			return;
		}
	}
}
