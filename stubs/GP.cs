// Stand-in for the Google Play sign-in and billing plugin (not available here): sign-in uses the
// account e-mail set by the start, and the billing answers every purchase unpaid.
using UnityEngine;

public class GP : MonoBehaviour
{
	public static GP cs;
	/// <summary>
	/// The GP account e-mail; the start sets it.
	/// </summary>
	public static string account = "player@localhost";
	/// <summary>
	/// Signed-in e-mail and its token, empty while signed out; send_authgoogle sends both.
	/// </summary>
	public static string email = string.Empty;
	public static string token = string.Empty;

	void Awake()
	{
		cs = this;
	}

	public void ConnectToggle()
	{
		if (email.Length > 0)
		{
			Debug.Log("GP sign out " + email);
			email = string.Empty;
			token = string.Empty;
			return;
		}
		email = account;
		token = "gp-token-" + account;
		Debug.Log("GP sign in " + email);
	}

	public void BuyCrystal(int id)
	{
		// The billing stand-in answers every purchase unpaid: nothing is bought or reported.
		Debug.Log("GP purchase crystal_" + id + ": unpaid, nothing bought");
	}

	public void consume(string product)
	{
		Debug.Log("GP consume " + product);
	}

	public void ClearData()
	{
		Debug.Log("GP clear data");
		email = string.Empty;
		token = string.Empty;
	}
}
