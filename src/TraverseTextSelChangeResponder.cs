/*
 * Restyles a UI label whenever a UITraverser's selection moves. On each Traversed event it checks
 * whether the newly selected item is this object or its parent. It then applies either the
 * selected or the normal UITextState to the label's colour, shadow and outline, and on selection
 * plays a short punch-scale tween. Awake caches the label components and the starting scale before
 * OnEnable subscribes to menu, so menu must be assigned by the time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class TraverseTextSelChangeResponder : MonoBehaviour
{
	[SerializeField] UITraverser menu;
	[SerializeField] Text text;
	[SerializeField] CustomText cText;
	[SerializeField] Shadow mainShadow;
	[SerializeField] Outline mainOutline;

	public UIControlItem control;
	[SerializeField] UITextState normalState;
	[SerializeField] UITextState selectedState;
	public float colorTweenTime;
	public float shadowTweenTime;
	public float outlineTweenTime;
	public float unselectTimeFactor = 1.5f;


	Tween sizeChangeTween;
	Vector3 startScale;

	/// <summary>
	/// If control is set, does not allow pressing and a Text exists, the Text is hidden, set to the
	/// normal colour, and all other styling, including shadow and outline, is skipped; otherwise
	/// the Text is made visible again.
	/// </summary>
	void respond(bool itMe)
	{
		if (control)
        {
			if (!control.AllowPress && text)
            {
				text.enabled = false;
				text.color = normalState.color;
				return;
            }
			if (text)
				text.enabled = true;
        }
		if(itMe)
		{
			if (text)
			{
				text.color = selectedState.color;
				// The scale is reset to the cached start before a new punch, so a punch that was
				// cut short does not leave the label enlarged.
				text.transform.localScale = startScale;
			}
			if(cText)
            {
				cText.color = selectedState.color;
				cText.transform.localScale = startScale;

			}
			// A punch still running is completed before a new one starts, so punches never stack;
			// each punch adds 0.025 per axis over 0.1 s with 5 vibrations and no elasticity, on
			// the Text if present, otherwise on the CustomText.
			if (sizeChangeTween == null)
            {
				if(text)
					sizeChangeTween = text.transform.DOPunchScale(Vector3.one * 0.025f, 0.1f, 5,0.0f);
				else
					sizeChangeTween = cText.transform.DOPunchScale(Vector3.one * 0.025f, 0.1f, 5, 0.0f);
			}
			else
            {
				if(sizeChangeTween.IsComplete())
                {
					if (text)
						sizeChangeTween = text.transform.DOPunchScale(Vector3.one * 0.025f, 0.1f, 5, 0.0f);
					else
						sizeChangeTween = cText.transform.DOPunchScale(Vector3.one * 0.025f, 0.1f, 5, 0.0f);
				}
				else
                {
					sizeChangeTween.Complete();
					if (text)
						sizeChangeTween = text.transform.DOPunchScale(Vector3.one * 0.025f, 0.1f, 5, 0.0f);
					else
						sizeChangeTween = cText.transform.DOPunchScale(Vector3.one * 0.025f, 0.1f, 5, 0.0f);
				}						
            }
			if (mainShadow)
            {
				mainShadow.effectColor = selectedState.shadowColor;
				// The single shadowOffs value is used for both axes, so an offset of 2 gives an
				// effect distance of (2, 2); the outline width below works the same way.
				mainShadow.effectDistance = new Vector2(selectedState.shadowOffs, selectedState.shadowOffs);
            }
			if(mainOutline)
            {
				mainOutline.effectColor = selectedState.outlineColor;
				mainOutline.effectDistance = new Vector2(selectedState.outlineWidth, selectedState.outlineWidth);
			}
		}
		else
        {
			// Deselecting restores colour, effects and scale but does not stop a punch that is
			// still running.
			if (text)
			{
				text.color = normalState.color;
				text.transform.localScale = startScale;
			}
			if (cText)
            {
				cText.color = normalState.color;
				cText.transform.localScale = startScale;
			}
			if (mainShadow)
			{
				mainShadow.effectColor = normalState.shadowColor;
				mainShadow.effectDistance = new Vector2(normalState.shadowOffs, normalState.shadowOffs);
			}
			if (mainOutline)
			{
				mainOutline.effectColor = normalState.outlineColor;
				mainOutline.effectDistance = new Vector2(normalState.outlineWidth, normalState.outlineWidth);
			}
		}
	}

	void OnEnable()
    {
		// Subscribes on every enable; OnDisable unsubscribes, so a re-enable or a destroy leaves no
		// extra handler on menu.Traversed.
		menu.Traversed += selectionChanged;
    }

	void OnDisable()
    {
		menu.Traversed -= selectionChanged;
    }

	void selectionChanged(UITraverser u, UIControlItem current)
	{
		// The selection counts as this one when it is this GameObject or this object's parent, so
		// a label placed as a child of its UIControlItem also reacts.
		if(current.gameObject == gameObject || current.transform == transform.parent)
			respond(true);
		else
			respond(false);
	}

	void Awake()
    {
		// These lookups overwrite any serialized references, and a component that is absent leaves
		// its field null, so its styling is skipped. Outline derives from Shadow, so mainShadow
		// may resolve to the same Outline component.
		text = GetComponent<Text>();
		cText = GetComponent<CustomText>();
		mainOutline = GetComponent<Outline>();
		mainShadow = GetComponent<Shadow>();
		// The scale at Awake is the rest size that every selection change returns to.
		startScale = transform.localScale;
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
