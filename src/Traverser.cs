using UnityEngine;

//counterpart of UITraverser, made for starting the game (UITraverser is too coupled to in-game elements)
public class Traverser : MonoBehaviour {
	protected bool active = true; //used as a flag to know when to begin selecting UI elements, ie, during a second cutscene sequence, one would want inputs to start being accepted after the first part of cutscene is completed, reading user input is done by the UI system itself

	public delegate void ActivationNotice(bool on);
	public event ActivationNotice Activated;
	public bool Active{
		get{ return active; }
		set{ active = value; }
	}

	/// <summary>
	/// Setting the Active property only changes the flag, while SetActive also raises Activated.
	/// </summary>
	public virtual void SetActive(bool b){
		active = b;
		if (Activated != null)
			Activated (active);
	}
}
