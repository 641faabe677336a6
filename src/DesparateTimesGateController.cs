/*
 * Moves a gate in response to mission objective updates: objective 0 snaps the gate root to local
 * y -750, objective 1 tweens it up to y 556 over 10 seconds, and objective 2 tweens the weak link
 * to local z -860. The subscription follows the component's enabled state.
 */
using UnityEngine;
using DG.Tweening;

public class DesparateTimesGateController : MonoBehaviour
{
    public Transform gateRoot;
    public Transform weakLink;
    
    private float downY = -750f;
    private float upY = 556f;
    private bool isUp = false;

    private void OnDisable()
    {
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
    }

    private void OnEnable()
    {
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
    }

    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        switch (objectiveID)
        {
            case 0:
                gateRoot.localPosition = new Vector3(gateRoot.localPosition.x, downY, gateRoot.localPosition.z);
                break;

            case 1:
                gateRoot.DOLocalMove(new Vector3(gateRoot.localPosition.x, upY, gateRoot.localPosition.z), 10f).SetEase(Ease.OutBack);
                break;

            case 2:
                // weakLink is optional; without it, objective 2 does nothing.
                if (weakLink)
                    weakLink.DOLocalMove(new Vector3(weakLink.localPosition.x, weakLink.localPosition.y, -860), 10f).SetEase(Ease.InOutBack);
                break;

            default:
                break;
        }
    }
}
