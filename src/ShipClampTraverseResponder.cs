/*
 * Lets player 0 spin this object about the world Y axis with the CamHori axis. This only works
 * while the UITraverser is on the UIControlItem that this object sits under, and Consts.Spring
 * eases rotAmt toward the input.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Serialization;

public class ShipClampTraverseResponder : MonoBehaviour
{
	[SerializeField] private UITraverser ui;

	[SerializeField] private UIControlItem me;

	private Player player;

	private bool canSpin;

	private float rotAmt;

	private void Start()
	{
		player = ReInput.players.GetPlayer(0);
		// This replaces any inspector value with the nearest UIControlItem on this object or a
		// parent, which is what Ui_Traversed compares against.
		me = GetComponentInParent<UIControlItem>();
		ui.Traversed += Ui_Traversed;
		ui.Activated += Ui_Activated;
		ui.AcceptedOrDeclined += Ui_AcceptedOrDeclined;
	}

	private void Ui_Activated(bool on)
	{
		// Deactivation stops spinning. Activation leaves canSpin as it was until the next
		// traverse.
		if (!on)
		{
			canSpin = on;
		}
	}

	private void Ui_AcceptedOrDeclined(UITraverser u, bool accepted, UIControlItem current)
	{
		canSpin = false;
	}

	private void Ui_Traversed(UITraverser u, UIControlItem current)
	{
		if (current == me)
		{
			canSpin = true;
		}
		else
		{
			canSpin = false;
		}
	}

	private void Update()
	{
		float axis = player.GetAxis("CamHori");
		// rotAmt is moved toward 55 times the axis, or toward 0 when spinning is off. It is then
		// applied as degrees per second.
		rotAmt = Consts.Spring(rotAmt, canSpin ? (55f * axis) : 0f, 0.9f * Time.deltaTime);
		transform.Rotate(0f, rotAmt * Time.deltaTime, 0f, Space.World);
	}
}
