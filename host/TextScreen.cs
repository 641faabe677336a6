using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The screen as text: prints each scene load and each new content of a visible text
// (SuperTextMesh once it has finished typing or waits for Continue, UI Text, TextMesh, CustomText); with --log, Debug lines too.
public class TextScreen
{
	readonly TextWriter output;
	readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();

	public TextScreen(TextWriter output, bool log)
	{
		this.output = output;
		EngineLoop.LogHandler = log ? s => Print("log", s) : (System.Action<string>)null;
	}

	public void Print(string name, string text)
	{
		output.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0,7:0.00}] {1}: {2}", Time.realtimeSinceStartup, name, text));
	}

	public void SceneLoaded(int index)
	{
		shown.Clear();
		Print("scene", index.ToString());
	}

	// Prints every visible text whose content changed since it was last printed; a text hidden meanwhile counts as new.
	public void Refresh()
	{
		var hidden = new HashSet<Component>(shown.Keys);
		foreach (GameObject go in EngineLoop.AllObjects)
		{
			if (!go.activeInHierarchy)
				continue;
			foreach (Component c in go.GetComponents<Component>())
			{
				string text = Visible(c);
				string last;
				if (text != null)
					hidden.Remove(c);
				if (text == null || (shown.TryGetValue(c, out last) && last == text))
					continue;
				shown[c] = text;
				if (text.Trim().Length > 0)
					Print(go.name, text.Replace("\n", " / "));
			}
		}
		foreach (Component c in hidden)
			shown.Remove(c);
	}

	static string Visible(Component c)
	{
		var behaviour = c as Behaviour;
		if (behaviour != null && !behaviour.enabled)
			return null;
		if (c is SuperTextMesh stm)
			return stm.reading && !stm.waiting ? null : stm.visibleText;
		if (c is UnityEngine.UI.Text text)
			return text.text;
		if (c is TextMesh mesh)
			return mesh.text;
		if (c is CustomText custom)
			return custom.text;
		return null;
	}
}
