/*
 * Gives the first Value child renderers the on material and the rest the off material, reading the
 * children once in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class SegmentedBar : MonoBehaviour {
	private int value = 5;
	private List<Renderer> segments;
	public Material on;
	public Material off;
	public int Value{ get { return value; } }

	void Awake(){
		if (segments == null) {
			segments = new List<Renderer> ();
			int count = transform.childCount;
			for (int i = 0; i < count; i++) {
				segments.Add (transform.GetChild (i).GetComponent<Renderer> ());
			}
		}
		SetValue (value);
	}

	public void SetValue(int v){
		value = v;
		for (int i = 0; i < segments.Count; i++) {
			// With 8 children, SetValue(3) lights segments 0 to 2, and any value above the count
			// lights them all.
			segments [i].material = i < v ? on : off;
		}
	}
}
