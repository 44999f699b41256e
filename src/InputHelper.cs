/*
 * Copies the current Input.touches array into a new list of Touch values and returns it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputHelper : UnityEngine.MonoBehaviour
{
    private static TouchCreator lastFakeTouch;
		
    public InputHelper()
    {
    }

    public static List<Touch> GetTouches()
    {
        List<Touch> touches = new List<Touch>();
        touches.AddRange(Input.touches);
        return touches;
    }
}
