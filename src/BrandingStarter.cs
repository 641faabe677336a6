/*
 * Plays a logo video from StreamingAssets once at startup and then returns to the menu. Start
 * hides the quad renderer and starts the coroutine. The coroutine prepares the URL video, polls
 * each frame until it is prepared, polls again until playback stops, disables the player, waits
 * one second and calls the GameMaster's ToMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class BrandingStarter : MonoBehaviour
{
    GameMaster gm;
    public Renderer switchVidRenderQuad;
    public string vLogoPath;
    public VideoPlayer logoVideo;
    bool frameReady;

    IEnumerator playVid()
    {
        logoVideo.source = VideoSource.Url;
        logoVideo.url = Application.streamingAssetsPath + "/" + vLogoPath; 
        logoVideo.enabled = true;
        logoVideo.Prepare();

        while (!logoVideo.isPrepared)
        {
            yield return null;
        }

        logoVideo.Play();
        while (logoVideo.isPlaying)
        {
            yield return null;
        }

        logoVideo.enabled = false;

        yield return new WaitForSeconds(1f);
        gm.ToMenu();
        yield return true;
    }
    // Start is called before the first frame update
    void Start()
    {
        gm = FindObjectOfType<GameMaster>();
        switchVidRenderQuad.enabled = false;
        StartCoroutine(playVid());
    }
}
