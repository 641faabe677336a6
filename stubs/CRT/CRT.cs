// Stand-in for the CRT image effect: holds its scan-line size (no rendering).
using UnityEngine;

public class CRT : MonoBehaviour
{
    public CRTScanLinesSizes scanSize = CRTScanLinesSizes.S1024;
}
