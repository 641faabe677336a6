/*
 * Raises the static TriggeredDialogue event once, with its jumper and plot flag, when a collider
 * on layer 17 enters.
 */
using Fleece;
using UnityEngine;

public class JumperTrigger : MonoBehaviour
{
	public delegate void DialogueTriggerer(Jumper j, bool isPlot);

	public Jumper jumper;

	private bool triggered;

	public bool plot = true;

	public int limitToWingman = -1;

	public static event DialogueTriggerer TriggeredDialogue;

	private void OnTriggerEnter(Collider other)
	{
		// A limitToWingman of -1 or lower allows any wingman. Otherwise GameMaster.WINGMAN must
		// match it, and indexes below 5 also need that squadron member to be alive.
		if (!triggered && (limitToWingman <= -1 || GameMaster.WINGMAN == limitToWingman) && (limitToWingman >= 5 || limitToWingman <= -1 || GameMaster.Instance.Squadron[limitToWingman].Alive) && other.gameObject.layer == 17)
		{
			triggered = true;
			if (JumperTrigger.TriggeredDialogue != null)
			{
				JumperTrigger.TriggeredDialogue(jumper, plot);
			}
		}
	}
}
