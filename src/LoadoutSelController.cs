/*
 * Lets the player pick one of the current ship's loadouts, using a ToggleControl whose option
 * count matches the ship's Loadouts array. Showing the traverser resets the toggle to loadout 0.
 * Each toggle change redraws the weapon names and ammo counts and updates the arrows. Accepting a
 * ship on the selection rail retargets the ship and resizes the options.
 */
using UnityEngine;

public class LoadoutSelController : UITraverser {
    private GameMaster gm;
    public Transform arrowL, arrowR, unavailable;

    [SerializeField]
    private SuperTextMesh[] weaponNames,
        weaponCounts;

    public ToggleControl tc;
    public ShipSelectionRailController shipSelRail;

    private ShipStats ship;

    /// <summary>
    /// Weapons beyond the number of label slots are not shown. Slots beyond the number of weapons
    /// keep their previous text.
    /// </summary>
    public void DisplayLoadout(Loadout l) {
        for (int i = 0; i < l.Weapons.Length; i++) {
            if (i < weaponNames.Length) {
                weaponNames[i].Text = Consts.GET_WPN_NAME(l.Weapons[i].WeaponID);
                weaponCounts[i].Text = l.Weapons[i].Ammo.ToString();

                weaponNames[i].Rebuild();
                weaponCounts[i].Rebuild();

            }
        }
    }
    public override void SetActive(bool b) {
        base.SetActive(b);
        if (!b) {
            arrowL.gameObject.SetActive(false);
            arrowR.gameObject.SetActive(false);
            return;
        }
        // Relies on gm being set in Start. The ship is always the first entry of CurrentShips, and
        // the toggle options are empty strings that serve only to set the loadout count.
        ship = gm.Ships[gm.CurrentShips[0]];
        string[] values = new string[ship.Loadouts.Length];
        tc.SetValueOptions(values);
        tc.SetValue(0);
        DisplayLoadout(ship.Loadouts[tc.CurrentValue]);
    }
    void Start() {
        gm = FindObjectOfType<GameMaster>();
        shipSelRail.AcceptedOrDeclined += ShipSelRail_AcceptedOrDeclined;

    }

    private void ShipSelRail_AcceptedOrDeclined(UITraverser u, bool accepted, UIControlItem current) {
        if (accepted) {
            ship = gm.Ships[current.Data];
            string[] values = new string[ship.Loadouts.Length];
            tc.SetValueOptions(values);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        ToggleControl.OnToggleSet += ToggleControl_OnToggleSet;
    }

    private void OnDisable() {
        ToggleControl.OnToggleSet -= ToggleControl_OnToggleSet;
    }

    private void ToggleControl_OnToggleSet(ToggleControl t, string val) {
        // The toggle event is static, so changes from other toggles, or made while this traverser
        // is inactive, are ignored.
        if (tc != t || !active) return;
        DisplayLoadout(ship.Loadouts[t.CurrentValue]);
        arrowL.gameObject.SetActive(tc.CurrentValue > 0);
        arrowR.gameObject.SetActive(tc.CurrentValue < tc.ValueCount && tc.ValueCount > 0);
    }
}
