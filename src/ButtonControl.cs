/*
 * Raises the static ButtonPressed event with this control whenever Pressed is invoked; with no
 * subscribers, nothing happens.
 */
using UnityEngine;

public class ButtonControl : UIControlItem
{
    public delegate void ButtonPressHandler(ButtonControl b);
    public static event ButtonPressHandler ButtonPressed;

    public override void Pressed()
    {
        if (ButtonPressed != null)
        {
            ButtonPressed(this);
        }
    }
}
