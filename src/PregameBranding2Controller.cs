/*
 * Plays a timed branding intro: two logos and then a credit panel, each brought in behind CRT scan
 * lines and analog glitch that clear shortly after. The sequence starts from Start and runs about
 * 11.2 seconds before GameMaster.ToMenu is called.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Kino;

public class PregameBranding2Controller : MonoBehaviour {
	private GameMaster gm;
	public Image vLogo;
	public Image hLogo;
	public GameObject madeWithFMOD;
	public AnalogGlitch ag;
	public CRT crt;
	public FMODUnity.StudioEventEmitter fAudioV;

	IEnumerator pushTheBrand(){
		vLogo.enabled = hLogo.enabled = false;
		crt.enabled = ag.enabled = true;
		crt.scanSize = CRTScanLinesSizes.S64;

		// Glitch starts at 0 s, the sound at 0.4 s and the first logo at 0.8 s; each clear-up
		// turns the glitch off and raises the scan size to S1024.
		yield return new WaitForSeconds (0.4f);
		fAudioV.Play ();
		yield return new WaitForSeconds (0.4f);
		vLogo.enabled = true;
		hLogo.enabled = false;
		yield return new WaitForSeconds (0.2f);
		ag.enabled = false;
		crt.scanSize = CRTScanLinesSizes.S1024;
		yield return new WaitForSeconds (3);
		crt.scanSize = CRTScanLinesSizes.S64;
		crt.enabled = ag.enabled = true;
		yield return new WaitForSeconds (0.8f);
		vLogo.enabled = false;
		hLogo.enabled = true;
		yield return new WaitForSeconds (0.2f);
		ag.enabled = false;
		crt.scanSize = CRTScanLinesSizes.S1024;
		yield return new WaitForSeconds (3);
		vLogo.enabled = hLogo.enabled = false;
		madeWithFMOD.SetActive (true);
		yield return new WaitForSeconds (0.2f);
		ag.enabled = false;
		crt.scanSize = CRTScanLinesSizes.S1024;
		yield return new WaitForSeconds (3);
		madeWithFMOD.SetActive (false);

		gm.ToMenu ();
		yield return true;
	}

	void Start(){
		gm = FindObjectOfType<GameMaster> ();
		StartCoroutine (pushTheBrand ());
	}
}
