/*
 * Finds the GameMaster on start and tells it to play credits.
 */
using UnityEngine;

public class CreditsController : MonoBehaviour {

    GameMaster gm;
	
	void Start () {
        gm = FindObjectOfType<GameMaster>();

        gm.PlayCredits();
	}
}
