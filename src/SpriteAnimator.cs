/*
 * Plays an array of sprites on a UI Image at framerate in unscaled time, and hides the image when
 * a non-looping run ends. PlayStack sets the loop flag and the timings, then restarts the play
 * coroutine by name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimator :MonoBehaviour  {
	public Image image;
	[SerializeField] private bool loop = true;
	[SerializeField] private float framerate = 24;
	[SerializeField] private Sprite[] frames;
	private int loopCount = -1;
	private WaitForSecondsRealtime wait;
	private WaitForSecondsRealtime postWait;
	private bool playing = false;
	private int frame = 0;
	public bool Playing{ get { return playing; } }

	IEnumerator play(){
		image.sprite = frames [0];
		image.enabled = true;
		frame = 0;
		playing = true;
		for (int i = 0; i < frames.Length; i++) {
			image.sprite = frames [i];
			// With loop on, the index is reset at the last frame, so the loop never ends; the post
			// wait and the hiding are reached only when loop is false.
			if (i == frames.Length - 1 && loop)
				i = 0;
			frame = i;
			yield return wait;
		}
		yield return postWait;
		image.enabled = false;
		playing = false;
		yield return true;
	}

	//made coroutine to allow animation to stack
	IEnumerator play(bool loop, int loopCount = -1, float postWait = 0f){
		PlayStack (loop, loopCount, postWait);
		yield return play ();
	}

	public IEnumerator IPlayStack(bool loop, int loopCount = -1, float postWait = 0f){
		yield return play(loop, loopCount, postWait);
		yield return true;
	}

	public void PlayStack(bool loop, int loopCount = -1, float postWait = 0f){
		if (!gameObject.activeInHierarchy)
			gameObject.SetActive (true);
		StopCoroutine ("play");
		wait = new WaitForSecondsRealtime (1f / framerate);
		// postWait is scaled by timeScale: 2 s at timeScale 0.5 waits 1 s of real time.
		this.postWait = new WaitForSecondsRealtime(postWait * Time.timeScale);
		this.loop = loop;
		this.loopCount = loopCount;
		StartCoroutine ("play");
	}

	public void StopPlayback(){
		StopCoroutine ("play");
		image.enabled = false;
	}
}
