/*
 * Yarn DialogueRunner subclass adding a GameMaster field and an empty Awake.
 */
using Rewired;
using Yarn.Unity;
using UnityEngine;

public class BriefingComputerRunner : DialogueRunner
{
    GameMaster gm;

    void Awake()
    {
    }
}
