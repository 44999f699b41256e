/*
 * Static collision probes against the world layer for an upright box of half-width rad and the
 * given height standing at pos. isValidBBox traces the box edges with linecasts and stops at the
 * first hit, setting headcontact or groundcontact to say which face touched; isHeadContact and
 * isGroundContact read these back. GetGroundedBBox drops rays from the four footprint corners and
 * rests the position on the highest hit. All methods overwrite the shared corner array p on every
 * call.
 */
using UnityEngine;

public class PUtil : MonoBehaviour
{
	/// <summary>
	/// Layer 0 only, Unity's Default layer.
	/// </summary>
	public static int WorldMask = 1 << 0;
	/// <summary>
	/// Both flags are cleared at the start of each isValidBBox call.
	/// </summary>
	public static bool headcontact = false;
	public static bool groundcontact = false;

	/// <summary>
	/// Corners p[0]..p[3] form the bottom square and p[4]..p[7] the top one: pos (0,0,0), rad 0.5,
	/// height 2 gives p[0] = (0.5,0,0.5) and p[6] = (-0.5,2,-0.5). The bottom ring is checked
	/// first, then the top ring.
	/// </summary>
	public static bool isValidBBox(Vector3 pos, float rad, float height)
	{
		groundcontact = false;
		headcontact = false;

		p[0] = pos + Vector3.right * rad + Vector3.forward * rad;
		p[1] = pos + Vector3.right * -rad + Vector3.forward * rad;
		p[2] = pos + Vector3.right * -rad + Vector3.forward * -rad;
		p[3] = pos + Vector3.right * rad + Vector3.forward * -rad;

		p[4] = pos + Vector3.right * rad + Vector3.forward * rad + new Vector3(0, height, 0);
		p[5] = pos + Vector3.right * -rad + Vector3.forward * rad + new Vector3(0, height, 0);
		p[6] = pos + Vector3.right * -rad + Vector3.forward * -rad + new Vector3(0, height, 0);
		p[7] = pos + Vector3.right * rad + Vector3.forward * -rad + new Vector3(0, height, 0);

		if (Physics.Linecast(p[0], p[1], WorldMask))
		{
			groundcontact = true;
			return false;
		}

		if (Physics.Linecast(p[1], p[2], WorldMask))
		{
			groundcontact = true;
			return false;
		}

		if (Physics.Linecast(p[2], p[3], WorldMask))
		{
			groundcontact = true;
			return false;
		}
		if (Physics.Linecast(p[3], p[0], WorldMask))
		{
			groundcontact = true;
			return false;
		}

		if (Physics.Linecast(p[4], p[5], WorldMask))
		{
			headcontact = true;
			return false;
		}

		if (Physics.Linecast(p[5], p[6], WorldMask))
		{
			headcontact = true;
			return false;
		}

		if (Physics.Linecast(p[6], p[7], WorldMask))
		{
			headcontact = true;
			return false;
		}
		if (Physics.Linecast(p[7], p[4], WorldMask))
		{
			headcontact = true;
			return false;
		}

		// Vertical edges set no flag. Each is cast both ways, because a cast does not report a
		// collider its start point lies inside.
		if (Physics.Linecast(p[0], p[4], WorldMask)) return false;
		if (Physics.Linecast(p[1], p[5], WorldMask)) return false;
		if (Physics.Linecast(p[2], p[6], WorldMask)) return false;
		if (Physics.Linecast(p[3], p[7], WorldMask)) return false;

		if (Physics.Linecast(p[4], p[0], WorldMask)) return false;
		if (Physics.Linecast(p[5], p[1], WorldMask)) return false;
		if (Physics.Linecast(p[6], p[2], WorldMask)) return false;
		if (Physics.Linecast(p[7], p[3], WorldMask)) return false;

		return true;
	}

	/// <summary>
	/// The sign of force picks the checks. Positive checks vertical edges upward and then the top
	/// ring, all setting headcontact. Negative checks vertical edges downward and then the bottom
	/// ring, all setting groundcontact. Zero checks nothing and returns true with both flags
	/// cleared.
	/// </summary>
	public static bool isValidBBox(Vector3 pos, float rad, float height, float force)
	{
		groundcontact = false;
		headcontact = false;

		p[0] = pos + Vector3.right * rad + Vector3.forward * rad;
		p[1] = pos + Vector3.right * -rad + Vector3.forward * rad;
		p[2] = pos + Vector3.right * -rad + Vector3.forward * -rad;
		p[3] = pos + Vector3.right * rad + Vector3.forward * -rad;

		p[4] = pos + Vector3.right * rad + Vector3.forward * rad + new Vector3(0, height, 0);
		p[5] = pos + Vector3.right * -rad + Vector3.forward * rad + new Vector3(0, height, 0);
		p[6] = pos + Vector3.right * -rad + Vector3.forward * -rad + new Vector3(0, height, 0);
		p[7] = pos + Vector3.right * rad + Vector3.forward * -rad + new Vector3(0, height, 0);

		if (force > 0.0f)
		{
			if (Physics.Linecast(p[0], p[4], WorldMask))
			{
				headcontact = true;
				return false;
			}
			if (Physics.Linecast(p[1], p[5], WorldMask))
			{
				headcontact = true;
				return false;
			}
			if (Physics.Linecast(p[2], p[6], WorldMask))
			{
				headcontact = true;
				return false;
			}
			if (Physics.Linecast(p[3], p[7], WorldMask))
			{
				headcontact = true;
				return false;
			}

			if (Physics.Linecast(p[4], p[5], WorldMask))
			{
				headcontact = true;
				return false;
			}
			if (Physics.Linecast(p[5], p[6], WorldMask))
			{
				headcontact = true;
				return false;
			}
			if (Physics.Linecast(p[6], p[7], WorldMask))
			{
				headcontact = true;
				return false;
			}
			if (Physics.Linecast(p[7], p[4], WorldMask))
			{
				headcontact = true;
				return false;
			}
		}
		else if (force < 0.0f)
		{
			if (Physics.Linecast(p[4], p[0], WorldMask))
			{
				groundcontact = true;
				return false;
			}
			if (Physics.Linecast(p[5], p[1], WorldMask))
			{
				groundcontact = true;
				return false;
			}
			if (Physics.Linecast(p[6], p[2], WorldMask))
			{
				groundcontact = true;
				return false;
			}
			if (Physics.Linecast(p[7], p[3], WorldMask))
			{
				groundcontact = true;
				return false;
			} 

			if (Physics.Linecast(p[0], p[1], WorldMask))
			{
				groundcontact = true;
				return false;
			}

			if (Physics.Linecast(p[1], p[2], WorldMask))
			{
				groundcontact = true;
				return false;
			}

			if (Physics.Linecast(p[2], p[3], WorldMask))
			{
				groundcontact = true;
				return false;
			}
			if (Physics.Linecast(p[3], p[0], WorldMask))
			{
				groundcontact = true;
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Rays start one unit above each corner and reach 256 down; the highest hit wins, so corner
	/// hits at 2.0 and 2.3 give y = 2.31. If no ray hits, y becomes -99.99.
	/// </summary>
	public static Vector3 GetGroundedBBox(Vector3 pos, float rad)
	{
		p[0] = pos + Vector3.right * rad + Vector3.forward * rad + Vector3.up;
		p[1] = pos + Vector3.right * -rad + Vector3.forward * rad + Vector3.up;
		p[2] = pos + Vector3.right * -rad + Vector3.forward * -rad + Vector3.up;
		p[3] = pos + Vector3.right * rad + Vector3.forward * -rad + Vector3.up;

		float ret = -100.0f;

		RaycastHit rh;
		if (Physics.Raycast(p[0], Vector3.down, out rh, 256.0f, WorldMask))
		{
			if (rh.point.y > ret)
				ret = rh.point.y;
		}

		if (Physics.Raycast(p[1], Vector3.down, out rh, 256.0f, WorldMask))
		{
			if (rh.point.y > ret)
				ret = rh.point.y;
		}

		if (Physics.Raycast(p[2], Vector3.down, out rh, 256.0f, WorldMask))
		{
			if (rh.point.y > ret)
				ret = rh.point.y;
		}

		if (Physics.Raycast(p[3], Vector3.down, out rh, 256.0f, WorldMask))
		{
			if (rh.point.y > ret)
				ret = rh.point.y;
		}

		pos.y = ret + 0.01f;

		return pos;
	}

	/// <summary>
	/// Scratch corners shared by every method here.
	/// </summary>
	public static Vector3[] p = new Vector3[8];

	public static bool isHeadContact()
	{
		return headcontact;
	}

	public static bool isGroundContact()
	{
		return groundcontact;
	}

}
