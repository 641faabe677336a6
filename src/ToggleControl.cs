/*
 * A UI control that cycles through a list of string values, shows the current one on either text
 * component, and reports it through a static event and a per-instance event. The increase and
 * decrease directions change the value in place, while the advance and previous directions move
 * focus through the base class.
 */
using UnityEngine;

public class ToggleControl :UIControlItem {
	[SerializeField] private SuperTextMesh valueText;
	[SerializeField] private CustomText ctValueText;
	[SerializeField] private Dir advanceDir, previousDir, increaseDir, decreaseDir; //useful for things like letter to ship assignments
	[SerializeField] private string[] values;
	[SerializeField] private int currentValue = 0;
	[SerializeField] private bool wrapAround;
	public string ValueText{ get { 
			if (!valueText) {
				if (!ctValueText) {
					return null;
				} else {
					return ctValueText.text;
				}
			} else {
				return valueText.text;
			}
		}}
	public int CurrentValue{ get { return currentValue; } }
	private float timeValueChanged = -1f; // the first change passes the throttle even at game time 0
	public delegate void Setter (int val);
	public delegate void ToggleSetterHandler (ToggleControl tc, string val);
	public static event ToggleSetterHandler OnToggleSet;
	public event Setter ValueChanged;
	public int ValueCount{ get { return values.Length - 1; } } //for use only when this is a scale

	void setValue(bool increase){
		// A change that comes within 0.2 s of the last one is dropped.
		if (Time.time - timeValueChanged < 0.2f)
			return;
		timeValueChanged = Time.time;
		// Decreasing at 0 gives a step of 0 unless wrapAround is set; with 3 values and wrap, 0
		// minus 1 gives -1 % 3 = -1, which then becomes 2.
		int step = increase ? 1 : currentValue > 0 ? -1 : wrapAround? -1 : 0 ;
		if (wrapAround) {
			if (values.Length > 0)
				currentValue = (currentValue + step) % values.Length;
			if (currentValue < 0)
				currentValue = values.Length - 1;
		} else {
			currentValue = Mathf.Clamp (currentValue + step, 0, Mathf.Clamp (values.Length - 1, 0, 9999));
		}

		if (values.Length < 1)
			return;
		if (valueText)
			valueText.text = values [currentValue];
		if (ctValueText) {
			ctValueText.text = values [currentValue];
		}
		if (OnToggleSet != null)
			OnToggleSet (this, values [currentValue]);
		if (ValueChanged != null)
			ValueChanged (currentValue);
	}

	public void SetValue(int i){
		currentValue = Mathf.Clamp(i,0,values.Length - 1);
		if (valueText)
			valueText.text = values [currentValue];
		if (ctValueText) {
			ctValueText.text = values [currentValue];
		}
		if (OnToggleSet != null)
			OnToggleSet (this, values [currentValue]);
		if (ValueChanged != null)
			ValueChanged (currentValue);
	}

	public void SetValueOptions(string[] v){
		values = v;
	}

	public override void Pressed (){
		setValue (true);
	}

	public override UIControlItem GetAdjacent (Dir d){
		UIControlItem ret = null;
		if (d == advanceDir || d == previousDir) {
			ret = base.GetAdjacent (d);
		} else if (d == increaseDir) {
			setValue (true);
		} else if (d == decreaseDir) {
			setValue (false);
		}
		// A value change returns null, so focus stays on this control.
		return ret;
	}

	void Start(){
		// Lowering and then raising by one shows the stored value and fires the events once: 2
		// becomes 1, then 2 again.
		currentValue--;
		setValue (true);
	}
}
