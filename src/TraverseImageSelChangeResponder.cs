/*
 * Tints an image with activeColor and punches its scale when the traverser selects this object or
 * its parent. Any other selection restores the colour captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TraverseImageSelChangeResponder : MonoBehaviour {
	public UITraverser ui;
	public Image img;
	public Color activeColor;
	private Color normalColor;

	void OnEnable(){
		ui.Traversed += traversed;
	}

	void OnDisable(){
		ui.Traversed -= traversed;
	}

	void Start(){
		normalColor = img.color;
	}

	void traversed (UITraverser u, UIControlItem current){
		if (current.transform == transform || current.transform == transform.parent) {
			img.color = activeColor;
			img.transform.DOPunchScale (Vector3.one, 0.1f, 10);
		} else {
			img.color = normalColor;
		}
	}
}
