/*
 * Represents one selectable entry in a navigable menu. It holds a list of neighbour items per
 * direction that traversers follow, an optional label it can write to, an integer payload and a
 * flag that gates pressing. Subclasses override Pressed and may override GetAdjacent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class UIItemAdjacents
{
	public Dir direction;
	public UIControlItem item;
}

public class UIControlItem : MonoBehaviour {

	[SerializeField] List<UIItemAdjacents> adjacents;
	public Text mainText;
	[SerializeField] int data = -1;
	public CustomText ctMainText;
	[SerializeField] bool allowPress = true;
	public bool AllowPress
    {
		get { return allowPress; }
		set { allowPress = value; }
    }
	

	public int Data
    {
		get { return data; }
    }

	public virtual void Pressed()
	{
		Debug.LogWarning(gameObject.name + ": Pressed() not implemented");
	}

	public void SetText(string text)
    {
		// The Text label takes precedence; the CustomText label only receives the text,
		// lowercased, when no Text is assigned.
		if (mainText != null)
			mainText.text = text;
		else
		{
			if(ctMainText)
				ctMainText.text = text.ToLower();
		}
    }

	public virtual UIControlItem GetAdjacent(Dir dir)
	{
		UIControlItem ret = null;
		// When several entries share a direction, the last one wins; with no match or no list the
		// result is null, which UITraverser treats as no move.
		if (adjacents != null)
			foreach (UIItemAdjacents adjacent in adjacents)
			{
				if (adjacent.direction == dir)
					ret = adjacent.item;
			}
		return ret;
	}

	/// <summary>
	/// Only directions already in the list are updated, every matching entry is changed, and a
	/// direction not yet listed is never added.
	/// </summary>
	public void SetAdjacent(Dir d, UIControlItem u)
	{
		if (adjacents != null)
			for (int i = 0; i < adjacents.Count; i++)
			{
				if (adjacents[i].direction == d)
					adjacents[i].item = u;
			}

	}
}
