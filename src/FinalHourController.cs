/*
 * Runs the final scene's effects around FinalHourCutscene's shot changes. A pool of 20 lightning
 * bolts is fired in turn, and each bolt makes the supercel's material flash. The supercel is moved
 * toward celTarget at a speed set by the current shot. Random lightning only starts once the
 * cutscene has reached shot 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class FinalHourController : MonoBehaviour
{
    public GameObject boltPrefab;
    public List<FinalHourLightning> bolts;
    public FinalHourCutscene cutscene;
    public SetExistingObjToObjectiveTarget partsObjective;
    [SerializeField] private Transform supercel; // for when the cel is flashing
    public Renderer rSupercel;
    private int currentBolt;
    private float timeLastBolted;

    private Vector3 celTarget;
    private float celSpeed;
    public Light mainLight;

    private int shot = 0;
    public Animation vxxAnim;
    /// <summary>
    /// Reuses the bolts in turn. With 20 bolts, the 21st request goes back to bolt 0. The stored
    /// time drives the flash in Update.
    /// </summary>
    public void RequestLightning()
    {
        bolts[currentBolt].Request();
        currentBolt = (currentBolt + 1) % bolts.Count;
        timeLastBolted = Time.time;
    }

    private void Start()
    {
        cutscene.SetToShot += Cutscene_SetToShot;
        // celSpeed starts at 0, so the cel stays here until shot 1 gives it a speed.
        supercel.localPosition = new Vector3(0f, 3871f, 80000f);
        bolts = new List<FinalHourLightning>();

        if (partsObjective)
        {
            foreach (var item in partsObjective.Targets)
            {
                item.enabled = false;
            }
        }

        // Start replaces any serialized list with 20 new bolts placed at this object's position.
        for (int i = 0; i < 20; i++)
        {
            GameObject bolt = Instantiate(boltPrefab, transform.position, boltPrefab.transform.rotation);
            bolts.Add(bolt.GetComponent<FinalHourLightning>());
        }
    }

    private void Cutscene_SetToShot(int i)
    {
        Debug.Log(i);

        shot = i;

        // Shot 1 moves the cel closer and starts it toward celTarget at speed 0.5. Later shots
        // jump it to 4000 and slow it to 0.25, with the same target.
        if (i == 1)
        {
            supercel.localPosition = new Vector3(0f, 3871f, 60906f);
            celTarget = new Vector3(0f, 3871f, 14899f);
            celSpeed = .5f;

            vxxAnim.CrossFade("armsUpToDown", .3f);
        }
        else if (i > 1)
        {
            supercel.localPosition = new Vector3(0f, 3871f, 4000f);
            celSpeed = .25f;
        }
    }

    private void Update()
    {
        // A 2.5% chance per frame, so at 60 fps that is about 1.5 bolts a second.
        if (Random.value < .025f && shot > 3)
        {
            RequestLightning();
        }

        for (int i = 0; i < bolts.Count; i++)
        {
            bolts[i].UpdateMe();
        }

        if (Time.time - timeLastBolted < 1f)
        {
            // Fades from 2 to 0 over the second after a bolt. For example, 0.25 s after a bolt the
            // value is (1 - 0.25) * 2 = 1.5.
            rSupercel.material.SetFloat("_VertEm", (1f - (Time.time - timeLastBolted)) * 2f);
        }

        // A celSpeed of 0.5 moves the cel 400 units per second.
        supercel.localPosition = Vector3.MoveTowards(supercel.localPosition, celTarget, celSpeed * 800f * Time.deltaTime);
    }
}
