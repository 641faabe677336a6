// Stand-in for the CRT effect's scan-line sizes (the ones the game sets).
public enum CRTScanLinesSizes
{
    S64 = 64,
    S1024 = 1024,
}
