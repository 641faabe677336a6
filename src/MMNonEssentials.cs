/*
 * Drives menu visual extras. Update scrolls the skybox material's _Rotation value. The underlay
 * sprite is tinted from a color table indexed by the current mission or by a VibeSetter event.
 * GameMaster's SetPP event turns the post-process layer on or off.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class MMNonEssentials : MonoBehaviour
{

    [SerializeField]
    Skybox sky;

    [SerializeField]
    float scrollSpeed = 0.5f;

    [SerializeField]
    PostProcessLayer ppl;

    [SerializeField]
    SpriteRenderer underlay;

    [SerializeField]
    Color[] underlayColors;

    float scroll;

    public void SetUnderlay(int i = -1)
    {
        // A negative index falls back to the current mission index, and the result is clamped to
        // 0–8, so 12 picks entry 8 and the table needs at least nine colors.
        underlay.color = underlayColors[Mathf.Clamp(i>-1? i:GameMaster.Instance.CurrentMissionIndex, 0, 8)];
    }

    private void Update()
    {
        if(!sky)
        {
            return;
        }

        if( !sky.material)
        {
            return;
        }

        // Rotation is applied before scroll changes, so it keeps decreasing by scrollSpeed per
        // second, e.g. −0.5 per second at the default.
        sky.material.SetFloat("_Rotation", scroll );

        scroll -= scrollSpeed * Time.deltaTime;
    }

    private void OnDisable()
    {
        GameMaster.SetPP -= GameMaster_SetPP;
        VibeSetter.AlertVibeWasSet -= VibeSetter_AlertVibeWasSet;
    }

    private void OnEnable()
    {
        VibeSetter.AlertVibeWasSet += VibeSetter_AlertVibeWasSet;
        GameMaster.SetPP += GameMaster_SetPP;
    }

    private void VibeSetter_AlertVibeWasSet(int i)
    {
        SetUnderlay(i);
    }

    private void GameMaster_SetPP(bool b)
    {
        ppl.enabled = b;
    }

    private void Start()
    {
        SetUnderlay();
    }
}
