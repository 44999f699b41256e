/*
 * Moves the local player's body: walk and run on the ground, jump, fall. The body is a box of
 * Radius and Height standing on its position; PUtil's box checks stop it at walls and ceilings, and
 * GetGroundedBBox puts it on the ground it lands on or steps onto (steps up to StepHeight).
 */
using UnityEngine;

public class PlayerMove
{
	public float MaxStableMoveSpeed = 5.5f;
	public float MaxAirMoveSpeed = 5.5f;
	public bool grounded = false;
	public float speed = 0;

	private const float Radius = 0.3f;
	private const float Height = 1.8f;
	private const float StepHeight = 0.3f;
	private const float RunScale = 1.5f;
	private const float JumpSpeed = 5f;
	private const float Gravity = 15f;
	private float vy = 0;

	public void Reset()
	{
		vy = 0;
		grounded = false;
		speed = 0;
	}

	public Vector3 Move(Vector3 pos, Vector3 dir, bool run, bool jump, float dt)
	{
		if (dt > 0.1f) dt = 0.1f;

		// horizontal, one axis at a time so the body slides along walls
		Vector3 start = pos;
		Vector3 step = dir * (grounded ? MaxStableMoveSpeed : MaxAirMoveSpeed) * (run ? RunScale : 1f) * dt;
		Vector3 p = pos + new Vector3(step.x, 0, 0);
		if (PUtil.isValidBBox(p + Vector3.up * StepHeight, Radius, Height - StepHeight)) pos = p;
		p = pos + new Vector3(0, 0, step.z);
		if (PUtil.isValidBBox(p + Vector3.up * StepHeight, Radius, Height - StepHeight)) pos = p;
		speed = dt > 0 ? Vector3.Distance(start, pos) / dt : 0;

		if (grounded && jump)
		{
			grounded = false;
			vy = JumpSpeed;
		}

		if (grounded)
		{
			// stay on the ground: find it within a step below or above the feet
			if (!PUtil.isValidBBox(pos + Vector3.down * StepHeight, Radius, Height, -1f))
				return Land(pos, pos);
			grounded = false;
			vy = 0;
		}

		vy -= Gravity * dt;
		p = pos + Vector3.up * vy * dt;
		if (PUtil.isValidBBox(p, Radius, Height, vy))
			return p;

		if (vy > 0)
		{
			vy = 0;
			return pos;
		}
		return Land(pos, p);
	}

	private Vector3 Land(Vector3 pos, Vector3 p)
	{
		Vector3 g = PUtil.GetGroundedBBox(p, Radius);
		if (g.y < p.y - 1f) return p;
		grounded = true;
		vy = 0;
		return g;
	}
}
