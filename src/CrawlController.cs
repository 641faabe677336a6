/*
 * Plays one of three sequences chosen in Start: a prologue text crawl that waits for Accept before
 * going to the hangar, an epilogue crawl that fades while the credits scroll, or the credits
 * alone. Both credit paths share the credits coroutine, which returns to the menu after the scroll
 * and the disclaimer.
 */
using UnityEngine;
using System.Collections;

public enum Crawl { prologue, epilogue, creditsOnly };

public class CrawlController : MonoBehaviour
{
    private Rewired.Player player;

    [SerializeField] private SuperTextMesh crawlPro;
    [SerializeField] private SuperTextMesh crawlEpi;
    [SerializeField] private SuperTextMesh crawlDisclaimer;
    [SerializeField] private Crawl crawl;
    [SerializeField] private AutoMove creditsLog;
    [SerializeField] private GameObject proceedIndic;

    GameMaster gm;

    bool creditsScrolled = false;
    bool crawlDone = false;

    IEnumerator prologue()
    {
        yield return new WaitForSeconds(0.5f);
        crawlPro.gameObject.SetActive(true);
        crawlPro.Rebuild();
        crawlPro.Read();
        // crawlDone is set only by this handler, so the loop below waits for the text to finish.
        crawlPro.OnCompleteEvent += CrawlPro_OnCompleteEvent;

        while (!crawlDone)
        {
            // This is checked every frame, so holding Accept keeps speeding up the read.
            if (player != null && player.GetButton("Accept"))
            { // allow accelerated read
                crawlPro.SpeedRead();
            }

            yield return null;
        }

        yield return new WaitForSeconds(2f);

        proceedIndic.SetActive(true); // appear the proceed button


        // GetButton reports a held button, so an Accept still held after the two-second pause
        // proceeds at once.
        while (true)
        {
            if (player != null && player.GetButton("Accept"))
                break;

            yield return null;
        }

        gm.ToHangar();

        yield return true;
    }

    private void CrawlPro_OnCompleteEvent()
    {
        crawlDone = true;
    }

    IEnumerator epilogue()
    {
        gm.PlayCredits();

        yield return new WaitForSeconds(0.5f);

        crawlEpi.gameObject.SetActive(true);
        crawlEpi.Read();
        crawlEpi.color = Color.white;

        yield return new WaitForSeconds(17f);

        // After 17 seconds, turning autoRead off pauses the epilogue text as the credits start
        // alongside the fade.
        crawlEpi.autoRead = false; // this will pause the read process

        StartCoroutine(credits());

        // Each frame moves the colour toward clear by 0.1 × deltaTime of the remaining distance,
        // so alpha decays about 10% per second; starting from 1, it reaches 0.025 after roughly 37
        // seconds.
        while (crawlEpi.color.a > 0.025f)
        {
            crawlEpi.color = Color.Lerp(crawlEpi.color, Color.clear, 0.1f * Time.deltaTime);
            crawlEpi.ShowAllText();
            yield return new WaitForEndOfFrame();
        }

        yield return true;
    }

    IEnumerator credits()
    {
        // Only the credits-only path places the log at y -4.9 first.
        if (crawl == Crawl.creditsOnly)
            creditsLog.Trans.position = new Vector3(0f, -4.9f, 0f);

        creditsLog.enabled = true;

        while (!creditsScrolled)
        {
            creditsScrolled = (creditsLog.transform.position.y > 113f);
            yield return null;
        }

        crawlDisclaimer.gameObject.SetActive(true);
        crawlDisclaimer.Read();

        yield return new WaitForSeconds(7f);

        gm.ToMenu();

        yield return true;
    }

    [SerializeField] bool forceCredits = false;

    void Start()
    {
        gm = FindObjectOfType<GameMaster>();

        player = Rewired.ReInput.players.GetPlayer(0);

        if (!forceCredits)
            crawl = gm.RequestCrawlType();

        switch (crawl)
        {
            case Crawl.prologue:
                StartCoroutine(prologue());
                break;

            case Crawl.epilogue:
                StartCoroutine(epilogue());
                break;

            case Crawl.creditsOnly:
                StartCoroutine(credits());
                break;

            default:

                break;
        }
    }
}
