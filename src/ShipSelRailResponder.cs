/*
 * Slides this object along local X toward railItemDist times the selected control's Data, via
 * Consts.Spring at rate 5 per second; with a distance of 20 and Data 3, the target is 60.
 */
using UnityEngine;

public class ShipSelRailResponder : MonoBehaviour {
	public UITraverser ui;
	public float railItemDist = 20;
	private int selection;

	void Start () {
		ui.Traversed += Ui_Traversed;
	}

	void Ui_Traversed(UITraverser u, UIControlItem current){
		selection = current.Data;
	}

	void Update () {
		transform.localPosition = new Vector3 (Consts.Spring (transform.localPosition.x, railItemDist * selection, Time.deltaTime * 5f), 0, 0);
	}
}
