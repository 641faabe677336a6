/*
 * Shows one wingman's status panel. Set binds it to a PilotFlyer and id, fills the name and
 * portrait, and subscribes to the ship's hit and destroyed callbacks and to the dialogue's reading
 * events. Hits update a ten-segment health bar and, the first time HP drops to 40 or below, tint
 * the panel red and raise StatusUpdate. Destruction raises Killed, marks the name and tints the
 * panel black, while dialogue slides the panel aside and back.
 */
using UnityEngine;

public class WingmanUI : MonoBehaviour {

    public delegate void DangerSetter(PilotFlyer p, bool inDanger);
    public static event DangerSetter StatusUpdate;

    public delegate void Killer(Pilot pilot, bool dead);
    public static event Killer Killed;

    PilotFlyer ship;
    [SerializeField] DialogueController dialogue;
    [SerializeField] SpriteRenderer portrait;
    [SerializeField] SuperCameraAnchor anchor;
    [SerializeField] SuperTextMesh nameText;
    [SerializeField] MeshRenderer mr;
    [SerializeField] SegmentedBar health;
    bool inDanger;
    Vector3 pos;

    public PilotFlyer Flyer
    {
        get { return ship; }
    }

    public void Set(PilotFlyer p, int id)
    {
        ship = p;
        dialogue.wingmanToListenFor = id;

        // The local position at Set time is the home that the dialogue slide returns to.
        pos = transform.localPosition;
        nameText.text = p.GetPilot.Name;
        nameText.Rebuild();
        ship.Me.onDestroyed += Me_onDestroyed;
        ship.Me.onHit += Me_onHit;
        dialogue.BeganReadingTree += Dialogue_BeganReadingTree;
        dialogue.FinishedReadingTree += Dialogue_FinishedReadingTree;
        // id indexes GameMaster's Squadron, so it must be a valid squadron index.
        portrait.sprite = GameMaster.Instance.Squadron[id].Portrait;
    }
    void Dialogue_BeganReadingTree()
    {
        // While dialogue is read, the panel moves 12.5 units along negative local x.
        transform.localPosition = pos - Vector3.right * 12.5f;
    }
    void Dialogue_FinishedReadingTree()
    {
        transform.localPosition = pos;
    }
    void Me_onHit(int lastLayer)
    {
        if (!ship)
            return;
        // inDanger is only ever set to true, so the red tint and StatusUpdate(true) happen at most
        // once per panel.
        if (!inDanger && ship.Me.HP <= 40)
        {
            inDanger = true;
            mr.material.SetColor("_Color", new Color(1.0f, 0.0f, 0.0f, 0.885f));
            if (StatusUpdate != null)
                StatusUpdate(ship, true);
        }
        // HP is divided by ten and clamped to the bar's range of 0 to 10, so HP above 100 shows a
        // full bar.
        health.SetValue(Mathf.Clamp(ship.Me.HP / 10,0,10));
    }
    void Me_onDestroyed(Destructible d, int lastHitLayer)
    {
        if (Killed != null)
            Killed(ship.GetPilot, true);
        // The suffix is appended each time the event fires.
        nameText.text += " [SUNK]";
        nameText.Rebuild();
        mr.material.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.885f));
        // Reading material and materials gives this renderer its own material instances, so the
        // first two slots are darkened without affecting other renderers that share the materials.
        mr.materials[1].SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.885f));
    }
}
