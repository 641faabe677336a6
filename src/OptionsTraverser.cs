/*
 * Sets the option controls from GameMaster on Start. The volume bars are set directly, while the
 * controls at indices 2 to 5 are cast to ToggleControl, so the order of Controls must match
 * post-processing, AA, resolution and screen mode.
 */
using UnityEngine;

public class OptionsTraverser : UITraverser{
    [SerializeField] UISegmentedBar bgmBar;
    [SerializeField] UISegmentedBar sfxBar;

    private void Start() {
        bgmBar.Set(GameMaster.Instance.BGMVol);
        sfxBar.Set(GameMaster.Instance.SFXVol);
        ((ToggleControl)Controls[2]).SetValue(GameMaster.Instance.PPOn ? 1 : 0);
        ((ToggleControl)Controls[3]).SetValue(GameMaster.Instance.AALevel);
        Resolution[] res = Screen.resolutions;
        string[] resStr = new string[res.Length];
        for (int i = 0; i < resStr.Length; i++)
        {
            resStr[i] = string.Format("{0}x{1}",res[i].width, res[i].height);
        }
        ((ToggleControl)Controls[4]).SetValueOptions(resStr);
        ((ToggleControl)Controls[5]).SetValue(GameMaster.Instance.FullScreen ? 1 : 0);
    }
}
