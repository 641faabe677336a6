/*
 * Asset for one tutorial lesson: dialogue passage ID, on-screen title and description, and the
 * control to check.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TutUnit", menuName = "GameData/Tutorial", order = 1)]
public class TutUnit : ScriptableObject
{
    public int dialogueID;
    public string title;
    public string desc;
    public TutControl controlToCheck;
}
