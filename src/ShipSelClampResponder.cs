using UnityEngine;

public class ShipSelClampResponder : MonoBehaviour {
	public UITraverser ui;
	private int selection;


	// Use this for initialization
	void Start () {
		ui.Traversed += Ui_Traversed;
	}

	/// <summary>
	/// This handler is empty, so traversing has no effect here yet.
	/// </summary>
	void Ui_Traversed (UITraverser u, UIControlItem current){
	}

	// Update is called once per frame
	void Update () {
	}
}
