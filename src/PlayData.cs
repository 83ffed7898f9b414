/*
 * ScriptableObject asset that holds an array of strings as its data.
 */
using UnityEngine;

public class PlayData : ScriptableObject
{
    public string[] data;
}
