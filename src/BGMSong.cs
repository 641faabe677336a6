/*
 * Serializable pair of clips, an intro and a loop, for one background song.
 */
using UnityEngine;
[System.Serializable]
public class BGMSong
{
    public AudioClip intro;
    public AudioClip loop;
}
