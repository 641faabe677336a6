// Stand-in for the Super Camera Anchor asset: keeps its transform at a viewport point, distance in front of a camera.
using UnityEngine;

public class SuperCameraAnchor : MonoBehaviour
{
    public Camera cam;
    public float distance = 1f;
    public float horizontalPosition = 0.5f;
    public float verticalPosition = 0.5f;

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        Camera c = cam ? cam : Camera.main;
        if (c)
            transform.position = c.ViewportToWorldPoint(new Vector3(horizontalPosition, verticalPosition, distance));
    }

    public static void RefreshAll()
    {
        foreach (SuperCameraAnchor a in FindObjectsOfType<SuperCameraAnchor>())
            a.Refresh();
    }
}
