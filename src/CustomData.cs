/*
 * Attaches a single public integer field, Kind, to a GameObject as a component.
 */
using UnityEngine;

public class CustomData : MonoBehaviour
{
    public int Kind;
}
