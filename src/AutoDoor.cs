using UnityEngine;

/// <summary>
/// A door that announces itself by name whenever something enters its trigger.
/// </summary>
public class AutoDoor : MonoBehaviour
{
    public delegate void DoorOpener(string doorName);
    public static event DoorOpener Opened;

    private void OnTriggerEnter(Collider other)
    {
        Opened?.Invoke(gameObject.name);
    }
}
