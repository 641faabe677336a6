using UnityEngine;
using UnityEngine.UI;

// Shows as text which picture is on screen: the sprite name of the most opaque of some images, in the Text beside it.
public class SpriteCaption : MonoBehaviour
{
	public Image[] images;

	void LateUpdate()
	{
		Image shown = null;
		foreach (Image image in images)
			if (image.sprite != null && image.isActiveAndEnabled && (shown == null || image.color.a > shown.color.a))
				shown = image;
		GetComponent<Text>().text = shown != null ? shown.sprite.name : "";
	}
}
