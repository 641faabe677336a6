/*
 * Drives a SegmentedBar and an optional percent label from ToggleControl's integer value,
 * subscribing to ValueChanged in Start.
 */
using UnityEngine;

public class UISegmentedBar : ToggleControl {
	[SerializeField] SegmentedBar bar;
	[SerializeField] SuperTextMesh superText;
	
	void Start()
	{
		ValueChanged += UISegmentedBar_ValueChanged;
	}
	
	void UISegmentedBar_ValueChanged(int val)
	{		
		bar.SetValue(val);
		if(superText)
			superText.Text = string.Format("{0}%",val*10);
	}
	
	public void Set(int val)
	{
		SetValue(val);
	}
}
