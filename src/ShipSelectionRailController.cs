/*
 * A UITraverser that shows each side arrow only when the newly selected control has a neighbour in
 * that direction. It hides both arrows when a choice is accepted or declined, or when it is
 * switched off.
 */
using UnityEngine;

public class ShipSelectionRailController : UITraverser {
	public Transform arrowL, arrowR;

	public override void SetActive (bool b){
		base.SetActive (b);
		if (!b) {
			arrowL.gameObject.SetActive (false);
			arrowR.gameObject.SetActive (false);
		}
	}

	void Start(){
		Traversed += ShipSelectionRailController_Traversed;
		AcceptedOrDeclined += ShipSelectionRailController_AcceptedOrDeclined;
	}

	void ShipSelectionRailController_AcceptedOrDeclined (UITraverser u, bool accepted, UIControlItem current){
		arrowL.gameObject.SetActive (false);
		arrowR.gameObject.SetActive (false);
	}

	void ShipSelectionRailController_Traversed (UITraverser u, UIControlItem current){
		arrowL.gameObject.SetActive (current.GetAdjacent (Dir.left) != null);
		arrowR.gameObject.SetActive (current.GetAdjacent (Dir.right) != null);
	}
}
