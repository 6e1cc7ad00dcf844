/*
 * Copies this frame's touches from Input.touches into a new list for callers.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHelper : MonoBehaviour
{
    private static TouchCreator lastFakeTouch;

    public static List<Touch> GetTouches()
    {
        List<Touch> list = new List<Touch>();
        
        //attach regular touches
        list.AddRange(Input.touches);

        return list;
    }
}
