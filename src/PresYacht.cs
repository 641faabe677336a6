/*
 * Sets an AutoMove's forward velocity from time since spawn, mapping 0 to 120 s onto 0 to 275 and
 * holding after 120 s; any collider entering its trigger raises Escaped.
 */
using UnityEngine;

public class PresYacht : MonoBehaviour
{
    public delegate void Escaper();
    public static event Escaper Escaped;

    public AutoMove am;

    private float spawnTime;

    private void Start()
    {
        spawnTime = Time.time;
        am.InitVel = Vector3.zero;
    }

    private void Update()
    {
        am.InitVel = Vector3.forward * Consts.Remap(Mathf.Clamp(Time.time - spawnTime, 0,120), 0, 120, 0, 275);
    }

    private void OnTriggerEnter(Collider other)
    {
        Escaped?.Invoke();
    }
}
