using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The pointer's part: a key clicks the button mapped to it when that button is shown and interactable,
// one click a frame. Builders add it to a scene (or a prefab: its lists are serialized, so clones map their own buttons).
public class KeyButtons : MonoBehaviour
{
	public List<KeyCode> keys = new List<KeyCode>();
	public List<Button> buttons = new List<Button>();

	public KeyButtons Map(KeyCode key, Button button)
	{
		keys.Add(key);
		buttons.Add(button);
		return this;
	}

	void Update()
	{
		for (int i = 0; i < keys.Count; i++)
		{
			if (Input.GetKeyDown(keys[i]) && buttons[i] != null && buttons[i].isActiveAndEnabled && buttons[i].interactable)
			{
				buttons[i].onClick.Invoke();
				return;
			}
		}
	}
}
