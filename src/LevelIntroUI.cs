/*
 * Shows a timed mission title card whenever MissionController raises its static MissionInit event.
 * The handler is subscribed only while this component is enabled, and it starts Show. Show reads
 * the current mission from GameMaster and reveals the heading, mission name, description and
 * date/location one second apart. It then holds them and runs fadeTexts to fade all four out
 * before hiding the root object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelIntroUI : MonoBehaviour
{
    public GameObject root;

    public SuperTextMesh heading, missionName, desc, location;


    /// <summary>
    /// Moves the shared text color toward opaque white or fully transparent white, covering 3 ×
    /// deltaTime of the remaining gap each frame. At 60 fps that is 5% per frame, so the fade slows
    /// as it nears the target; Unity's approximate Color equality lets the loop end.
    /// </summary>
    IEnumerator fadeTexts(bool toIn)
    {
        Color start = toIn?new Color(1,1,1,0):Color.white;
        Color target = toIn ? Color.white : new Color(1, 1, 1, 0);

        while(start != target)
        {
            start = Color.Lerp(start, target, 3 * Time.deltaTime);

            heading.color = missionName.color = desc.color = location.color = start;
            heading.ShowAllText();
            missionName.ShowAllText();
            desc.ShowAllText();
            location.ShowAllText();

            yield return null;
        }



        yield return true;
    }

    IEnumerator Show()
    {
        Mission mission = GameMaster.Instance.CurrentMission();

        // The delay lets this object's Start, which deactivates the root, run before the root is
        // switched on here.
        yield return new WaitForSeconds(0.2f);

        root.SetActive(true);

        heading.text = missionName.text = desc.text = location.text = string.Empty;
        // Colors are reset to opaque because a previous fade leaves them fully transparent.
        heading.color = missionName.color = desc.color = location.color = Color.white;

        yield return new WaitForSeconds(1.0f);

        heading.Text = "OPERATION";

        yield return new WaitForSeconds(1.0f);

        missionName.Text = mission.MissionName;

        yield return new WaitForSeconds(1.0f);

        desc.Text = mission.MissionDesc;
        location.Text = mission.MissionDate + ".  " + mission.MissionLocation;

        yield return new WaitForSeconds(3.0f);

        yield return StartCoroutine(fadeTexts(false));


        root.SetActive(false);

        yield return true;
    }

    private void Start()
    {
        root.SetActive(false);
    }

    private void OnDisable()
    {
        MissionController.MissionInit -= MissionController_MissionInit;
    }

    private void OnEnable()
    {
        MissionController.MissionInit += MissionController_MissionInit;
    }

    private void MissionController_MissionInit()
    {
        StartCoroutine(Show());
    }
}
