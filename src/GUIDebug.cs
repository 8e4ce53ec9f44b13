/*
 * Provides a static Log method that takes a text string and returns without acting.
 */
using UnityEngine;

public class GUIDebug : MonoBehaviour
{
    public static void Log(string text)
    {
    }
}
