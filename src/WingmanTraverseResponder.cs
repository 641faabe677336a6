/*
 * Animates a wingman model in a hangar menu from a UITraverser's events. Highlighting its
 * UIControlItem lets its HangarRunner look around. Accepting it plays a salute, turns it toward
 * the runner's head target, steps it half a unit forward over 0.3 s and then starts the runner's
 * path following. Start wires components and events, so ui must be assigned beforehand.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

public class WingmanTraverseResponder : MonoBehaviour {
    public UITraverser ui;
    UIControlItem me;
    public Animation anim;
    public Transform endPos;
    public HangarRunner runner;
    public string aIdle, aPicked, aSalute, aRun;
    public void Accept()
    {
        if (!gameObject.activeInHierarchy)
            return;
        accept();
    }
    void tweened()
    {
        // Invoke calls the runner's method by name after 0.1 s, so HangarRunner must have a method
        // named BeginPathFollow.
        runner.Invoke("BeginPathFollow", 0.1f);
    }

    void accept()
    {
        Vector3 toHeadTarget = runner.HeadTarget.position - transform.position;
        // The vertical component is dropped so the model only turns about its vertical axis.
        transform.forward = new Vector3(toHeadTarget.x, 0, toHeadTarget.z);
        transform.DOMove(transform.position + transform.forward * .5f, 0.3f).onComplete += tweened;
              
    }

	// Use this for initialization
	void Start () {
        runner = GetComponent<HangarRunner>();
        runner.aWalk = runner.aRun = aRun;
        // The same child Animation is shared with the runner, and the runner's walk and run clips
        // are both set to aRun.
        anim = runner.Anim = anim = GetComponentInChildren<Animation>();
        me = GetComponent<UIControlItem>();
        ui.Traversed += Ui_Traversed;
        ui.AcceptedOrDeclined += Ui_AcceptedOrDeclined;
	}

    private void Ui_AcceptedOrDeclined(UITraverser u, bool accepted, UIControlItem current)
    {
        // Only an accept of this wingman's own item reacts; declines and other items are ignored.
        if(current == me && accepted)
        {
            anim.Play(aSalute);
            accept();
        }
    }

    private void Ui_Traversed(UITraverser u, UIControlItem current)
    {
        // Only the wingman whose item is currently highlighted is allowed to look.
        runner.AllowLook = current == me;
    }
}
