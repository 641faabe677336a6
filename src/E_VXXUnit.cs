/*
 * Sequences the boss unit's ending. Start places it at sea level and hooks the cutscene and
 * composite events: shot 1 fires the justice ray, the cutscene's end starts AutoMove, and the
 * composite's death plays the explosion sequence. A successful mission complete runs explode,
 * which grows and spins the explosion model, calls SwanSong, hits everything in killMask near
 * deathCol, and then enables deathCol.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class E_VXXUnit : MonoBehaviour
{
    [SerializeField]
    private JusticeRayFirer jRay;

    [SerializeField]
    private DestructibleComposite me;
    
    [SerializeField]
    private ExplosionSequence explosionSequence; // = Big explosion at point of death

    [SerializeField]
    private Transform deathCol;
    
    private Transform trans;
    [SerializeField]
    private AutoMove am;
    [SerializeField]
    private FinalHourCutscene cutscene;
    [SerializeField]
    private float sealevel = 120;

    [SerializeField]
    private AutoRotate explosionAR;
    [SerializeField]
    private LayerMask killMask;

    private IEnumerator explode()
    {
        // Timeline: hidden for 5 s, grows to 1200 over 3.5 s, at 9.2 s grows toward 10000 over 6 s
        // with a faster spin, at 11.2 s the SwanSong and hit pass run, and at 14.2 s deathCol is
        // enabled.
        explosionAR.transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(5);

        explosionAR.transform.DOScale(Vector3.one * 1200, 3.5f);
        explosionAR.enabled = true;


        yield return new WaitForSeconds(4.2f);
        //lightspeed switch:
        explosionAR.transform.DOScale(Vector3.one * 10000, 6);
        explosionAR.rotAngle = new Vector3(1800, 450, 900);
        yield return new WaitForSeconds(2);
        //get hit rotating while shipbits fly around :3 (handled by explosionAR comp)
        

        jRay.SwanSong();

        Collider[] c = Physics.OverlapSphere(deathCol.transform.position, 10000, killMask);

        if (c.Length != 0)
        {
            for (int i = 0; i < c.Length; i++)
            {
                // SendMessage calls Hit(int) on every component of the collider's object that has
                // it.
                c[i].SendMessage("Hit", 1000000000);
            }
        }

        yield return new WaitForSeconds(3);

        deathCol.gameObject.SetActive(true);//gigadmg volume trigger for cleanup!

        yield return true;
    }

    private void Start()
    {
        trans = transform;
        trans.position = new Vector3(trans.position.x,sealevel,trans.position.z);
        cutscene.Ended += Cutscene_Ended;
        cutscene.SetToShot += Cutscene_SetToShot;

        me.onDestroyed += Me_onDestroyed;
    }

    private void Cutscene_SetToShot(int i)
    {
        if (i==1)
        {
            jRay.FireJusticeRay();
        }
    }

    private void Me_onDestroyed(DestructibleComposite d)
    {
        Debug.Log("VXX UNIT: Destroyed!");
        explosionSequence.Activate(true);
    }

    private void Cutscene_Ended()
    {
        am.enabled = true;
    }

    private void OnDisable()
    {
        // The static event is unsubscribed on disable and subscribed again on enable, so only an
        // active unit reacts to mission completion.
        MissionController.MissionComplete -= MissionController_MissionComplete;
    }

    private void OnEnable()
    {
        MissionController.MissionComplete += MissionController_MissionComplete;
    }

    private void MissionController_MissionComplete(bool succeeded)
    {
        if (succeeded)
        {
            StartCoroutine(explode());
        }
    }
}
