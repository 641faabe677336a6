/*
 * Drives the _Fade and _Cutoff values of the SimpleBlit material to fade or wipe the screen. Each
 * frame, Update eases fadeAmt toward 0 or 1.1 at the speedFactor set by SimpleFade and writes it
 * to _Fade. The Fade and Transition coroutines set speedFactor to zero and step the values
 * themselves, while iFade only raises _Cutoff. blit is fetched in Start, and the coroutines change
 * nothing until it is set.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(SimpleBlit))]
public class ScreenTransition : MonoBehaviour {
	public Material battleTrans;
	private SimpleBlit blit;
	private float val = 1;
	private float speedFactor = 1;
	private bool fadeIn = true;
	private float fadeAmt;

	public void SetFadeColor(Color c){
		if (blit) {
			blit.TransitionMaterial.SetColor ("_FadeColor", c);
		}
	}

	public IEnumerator Fade(FadeDir dir, float duration){
		if (blit) {
			float target = dir == FadeDir.toIn ? 0f : 1f;
			float fade = dir == FadeDir.toIn ? 1f : 0f;
			// Update writes fadeAmt to _Fade before each render: at speed 0 it holds still and
			// shows the values this fade puts in it.
			speedFactor = 0;
			blit.TransitionMaterial.SetFloat ("_Fade", fadeAmt = fade);
			float timeStarted = Time.time;
			// duration is multiplied by timeScale, so at timeScale 0.5 a 2 s fade ends after 1 s
			// of Time.time.
			while (Time.time - timeStarted < duration * Time.timeScale) {
				// The lerp factor is the elapsed seconds, which Lerp clamps to 1, and each step
				// starts from the last value; at 0.5 s the value moves halfway from where it was,
				// and at 1 s it reaches target.
				fade = Mathf.Lerp (fade, target, Time.time - timeStarted);
				fade = Mathf.Clamp01 (fade);
				blit.TransitionMaterial.SetFloat ("_Fade", fadeAmt = fade);

				yield return new WaitForEndOfFrame ();
			}
			blit.TransitionMaterial.SetFloat ("_Fade", fadeAmt = target);
		}
		yield return true;
	}

	public IEnumerator Transition(FadeDir dir, ScreenTransitions trans, float duration){

		if (blit) {
			float target = dir == FadeDir.toIn ? 0f : 1f;
			float cutoff = dir == FadeDir.toIn ? 1f : 0f;
			blit.TransitionMaterial.SetFloat ("_Cutoff", cutoff);
			float timeStarted = Time.time;

			if (trans == ScreenTransitions.toCredits) {
				// As in Fade, Update is held still and shows the values put in fadeAmt.
				speedFactor = 0;
				blit.TransitionMaterial.SetFloat ("_Fade", fadeAmt = cutoff);
				while (Time.time - timeStarted < duration) {
					cutoff = Mathf.Lerp (cutoff, target, Time.time - timeStarted);
					cutoff = Mathf.Clamp01 (cutoff);
					blit.TransitionMaterial.SetFloat ("_Fade", fadeAmt = cutoff);

					yield return new WaitForEndOfFrame ();
				}
				blit.TransitionMaterial.SetFloat ("_Fade", fadeAmt = target);
				// This does not end the coroutine; the elapsed time already exceeds duration, so
				// the _Cutoff loop below is skipped and _Cutoff is set straight to target.
				yield return true;
			}
			while (Time.time - timeStarted < duration) {
				cutoff = Mathf.Lerp (cutoff, target, Time.time - timeStarted);
				cutoff = Mathf.Clamp01 (cutoff);
				blit.TransitionMaterial.SetFloat ("_Cutoff", cutoff);

				yield return new WaitForEndOfFrame ();
			}
			blit.TransitionMaterial.SetFloat ("_Cutoff", target);
		}
		yield return true;
	}

	public IEnumerator iFade(float speed){
		if (blit) {
			float cutoff = 0;
			while (cutoff < 1) {
				// With speed 2, the cutoff reaches 1 after about 0.5 s.
				cutoff += Time.deltaTime * speed;
				blit.TransitionMaterial.SetFloat ("_Cutoff", cutoff);

				yield return null;
			}
		}
		yield return true;
	}

	public void SimpleFade(Color color, bool toIn, float speed = 1){
		blit.TransitionMaterial.SetColor ("_FadeColor", color);
		fadeIn = toIn;
		speedFactor = speed;
	}


	void Start(){
		blit = GetComponent<SimpleBlit> ();
		blit.TransitionMaterial.SetFloat ("_Cutoff", 0);
		blit.TransitionMaterial.SetFloat ("_Fade", 0);
	}

	void Update(){
		// Clamping lets the 1.1 target be reached in effect: fadeAmt hits 1 and stays there,
		// rather than creeping toward 1 without end.
		fadeAmt = Mathf.Clamp01(Mathf.Lerp (fadeAmt, fadeIn ? 0f : 1.1f, speedFactor * Time.deltaTime));
		// This writes _Fade every frame; Fade and Transition set speedFactor to 0 and feed fadeAmt
		// their own values, which it then shows.
		blit.TransitionMaterial.SetFloat ("_Fade", fadeAmt);
	}
}
