/*
 * Runs a cannon that cycles between a neutral stance and one of two attack stances, anti-air or
 * anti-depth. justiceRayRoutine drives the cycle through prepareTheJusticeRay, which tweens the
 * cannon parts to the stance's stored positions and shows the matching warning object. For an
 * attack stance it then turns the antennae and runs fireTheJusticeRay. Firing enables that
 * stance's death collider, the light, the halo and a rotating fan of lightning lines for three
 * seconds. Destroying the linked Destructible stops the cycle and hides these effects.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using UnityEngine;

[System.Serializable]
public class JusticeRayPosition
{
	public Vector3 jr;

	public Vector3 jr1;

	public Vector3 jr2;

	public Vector3 jrFirer;

	public Vector3 jrRoot;
}
public class JusticeRayFirer : MonoBehaviour
{
	public delegate void Preparer(JusticeRayConfig config);

	public JusticeRayPosition jrNeutral;

	public JusticeRayPosition jrAntiAir;

	public JusticeRayPosition jrAntiDepth;

	public Transform jr;

	public Transform jr1;

	public Transform jr2;

	public Transform jrFirer;

	public Transform jrRoot;

	public Transform[] antennae;

	public GameObject telegraphAA;

	public GameObject telegraphBelow;

	public Collider deathColDepths;

	public Collider deathColAA;

	public Light lightOfJustice;

	public AudioSource awooga;

	private JusticeRayConfig state;

	[SerializeField]
	private StudioEventEmitter fAwooga;

	[SerializeField]
	private StudioEventEmitter fRayFired;

	[SerializeField]
	private LineRenderer[] lightningLines;

	private bool firing;

	private bool readyToFire;

	private bool preparing;

	[SerializeField]
	private int lightningLineCount = 22;

	[SerializeField]
	private GameObject prefabJusticeLightning;

	[SerializeField]
	private Transform lightOfJusticeHalo;

	[SerializeField]
	private Destructible justiceRay;

	[SerializeField]
	private float lightningNoise;

	[SerializeField]
	private Material lightningMaterial;

	private float angRotate;

	/// <summary>
	/// Raised at the start of each preparation, with the stance being prepared.
	/// </summary>
	public static event Preparer Prepared;

	private IEnumerator fireTheJusticeRay()
	{
		if (!firing)
		{
			firing = true;
			fRayFired.Play(isOneShot: false);
			if (state == JusticeRayConfig.antiAir)
			{
				deathColAA.enabled = true;
			}
			else if (state == JusticeRayConfig.antiDepth)
			{
				deathColDepths.enabled = true;
			}
			lightOfJustice.enabled = true;
			enableLightning(true);
			lightOfJusticeHalo.gameObject.SetActive(true);
			float t = Time.time;
			while (Time.time - t < 3f)
			{
				lightning();
				yield return null;
			}
			lightOfJusticeHalo.gameObject.SetActive(false);
			enableLightning(false);
			fAwooga.Stop();
			awooga.Stop();
			lightOfJustice.enabled = false;
			deathColAA.enabled = false;
			deathColDepths.enabled = false;
			firing = false;
		}
		// Reached after the burn, and also when a burn is already under way.
		advanceState();
		yield return true;
	}

	public void SwanSong()
	{
		if (!fAwooga.IsPlaying())
		{
			fAwooga.Play(isOneShot: false);
		}
		lightOfJustice.enabled = true;
		enableLightning(true);
		lightOfJusticeHalo.gameObject.SetActive(true);
	}

	private void advanceState()
	{
		// An attack stance always returns to neutral, and neutral picks anti-air or anti-depth at
		// even odds. The started preparation only runs its body if no other preparation is under
		// way.
		if (state != JusticeRayConfig.neutral)
		{
			state = JusticeRayConfig.neutral;
			StartCoroutine(prepareTheJusticeRay(JusticeRayConfig.neutral));
			return;
		}
		state = ((Random.value < 0.5f) ? JusticeRayConfig.antiAir : JusticeRayConfig.antiDepth);
		StartCoroutine(prepareTheJusticeRay(state));
	}

	private IEnumerator prepareTheJusticeRay(JusticeRayConfig c)
	{
		// preparing keeps two preparations from moving the cannon at once; a call made while it is
		// set ends at once.
		if (!preparing)
		{
			preparing = true;
			if (Prepared != null)
			{
				Prepared(c);
			}
			if (c == JusticeRayConfig.neutral)
			{
				foreach (Transform antenna in antennae)
				{
					antenna.DOLocalRotate(new Vector3(0f, -1f, 0f), 3f).SetEase(Ease.OutBack);
				}
				// Neutral first turns the antennae back to -1 degrees about y and waits 4.5 s
				// before the parts move.
				yield return new WaitForSeconds(4.5f);
			}
			else
			{
				fAwooga.Play(isOneShot: false);
				// Attack stances sound the alarm and set the root's x angle: 0 degrees for
				// anti-air, 180 for anti-depth.
				jrRoot.localEulerAngles = new Vector3((c == JusticeRayConfig.antiAir) ? 0 : 180, 0f, 0f);
			}
			JusticeRayPosition justiceRayPosition = ((c == JusticeRayConfig.neutral) ? jrNeutral : ((c == JusticeRayConfig.antiAir) ? jrAntiAir : jrAntiDepth));
			jr.DOLocalMove(justiceRayPosition.jr, 5f).SetEase(Ease.OutBack);
			jr1.DOLocalMove(justiceRayPosition.jr1, 5f).SetEase(Ease.OutBack);
			jr2.DOLocalMove(justiceRayPosition.jr2, 5f).SetEase(Ease.OutBack);
			jrFirer.DOLocalMove(justiceRayPosition.jrFirer, 5f).SetEase(Ease.OutBack);
			jrRoot.DOLocalMove(justiceRayPosition.jrRoot, 5f).SetEase(Ease.OutBack);
			telegraphAA.SetActive(c == JusticeRayConfig.antiAir);
			telegraphBelow.SetActive(c == JusticeRayConfig.antiDepth);
			// All parts tween for 5 s with an OutBack ease, and the 5.5 s wait lets them settle.
			yield return new WaitForSeconds(5.5f);
			if (c != JusticeRayConfig.neutral)
			{
				foreach (Transform antenna in antennae)
				{
					antenna.DOLocalRotate(new Vector3(0f, -90f, 0f), 3f).SetEase(Ease.OutBack);
				}
				yield return new WaitForSeconds(5f);
				// The antennae turn to -90 degrees and the ray fires 5 s later; preparing stays
				// set until the burn ends.
				yield return StartCoroutine("fireTheJusticeRay");
			}
			else
			{
				// Random.Range with ints gives 10 to 19, so neutral rests 10 to 19 s before
				// preparing clears.
				yield return new WaitForSeconds(Random.Range(10, 20));
			}
			preparing = false;
		}
		yield return true;
	}

	private IEnumerator justiceRayRoutine()
	{
		// The opening order repeats: an attack stance and its burn, 2 s, then neutral and its rest.
		state = ((Random.value < 0.5f) ? JusticeRayConfig.antiAir : JusticeRayConfig.antiDepth);
		yield return StartCoroutine(prepareTheJusticeRay(state));
		yield return new WaitForSeconds(2f);
		yield return StartCoroutine(prepareTheJusticeRay(JusticeRayConfig.neutral));
		// Each pass starts a fresh routine rather than looping.
		StartCoroutine(justiceRayRoutine());
		yield return new WaitForSeconds(0f);
	}

	private void lightning()
	{
		// angRotate grows by one per second and is used as degrees, so the fan turns 1 degree per
		// second.
		angRotate += Time.deltaTime;
		if (lightningLines != null && lightningLines.Length != 0)
		{
			for (int i = 0; i < lightningLines.Length; i++)
			{
				Vector3[] points = new Vector3[10];
				points[0] = lightOfJusticeHalo.position;
				float fanFraction = (float)i / lightningLines.Length;
				// Each line ends 10000 units out at 360*i/n degrees plus the turn, so 22 lines sit
				// about 16.4 degrees apart. The end drops 1000 units for anti-air and 2000
				// otherwise.
				points[points.Length - 1] = points[0] + Quaternion.AngleAxis(360f * fanFraction + angRotate, Vector3.up) * Vector3.forward * 10000f + Vector3.up * ((state == JusticeRayConfig.antiAir) ? (-1000f) : (-2000f));
				for (int j = 0; j < points.Length; j++)
				{
					// Points are spread at fractions 0 to 0.9 of the way along, each shifted by a
					// random offset up to lightningNoise. They are rebuilt every frame, so the
					// bolts flicker.
					points[j] = points[0] + (points[points.Length - 1] - points[0]) * ((float)j / points.Length) + Random.insideUnitSphere * lightningNoise;
				}
				lightningLines[i].positionCount = (lightningLines[i].positionCount = points.Length);
				lightningLines[i].SetPositions(points);
			}
		}
	}

	private void enableLightning(bool on)
	{
		if (lightningLines != null && lightningLines.Length != 0)
		{
			for (int i = 0; i < lightningLines.Length; i++)
			{
				lightningLines[i].enabled = on;
			}
		}
	}

	private void setCannonToPosition(JusticeRayConfig j)
	{
		// Snaps the five parts straight to a stance's positions, without tweening.
		switch (j)
		{
		case JusticeRayConfig.neutral:
			jr.localPosition = jrNeutral.jr;
			jr1.localPosition = jrNeutral.jr1;
			jr2.localPosition = jrNeutral.jr2;
			jrFirer.localPosition = jrNeutral.jrFirer;
			jrRoot.localPosition = jrNeutral.jrRoot;
			break;
		case JusticeRayConfig.antiAir:
			jr.localPosition = jrAntiAir.jr;
			jr1.localPosition = jrAntiAir.jr1;
			jr2.localPosition = jrAntiAir.jr2;
			jrFirer.localPosition = jrAntiAir.jrFirer;
			jrRoot.localPosition = jrAntiAir.jrRoot;
			break;
		case JusticeRayConfig.antiDepth:
			jr.localPosition = jrAntiDepth.jr;
			jr1.localPosition = jrAntiDepth.jr1;
			jr2.localPosition = jrAntiDepth.jr2;
			jrFirer.localPosition = jrAntiDepth.jrFirer;
			jrRoot.localPosition = jrAntiDepth.jrRoot;
			break;
		}
	}

	private void Start()
	{
		justiceRay.onDestroyed += JusticeRay_onDestroyed;
		// The serialized array is replaced by lightningLineCount new lines, parented to the halo,
		// each given lightningMaterial and hidden until firing.
		lightningLines = new LineRenderer[lightningLineCount];
		for (int i = 0; i < lightningLineCount; i++)
		{
			GameObject lightningObj = Object.Instantiate(prefabJusticeLightning, transform.position, transform.rotation);
			lightningObj.transform.parent = lightOfJusticeHalo;
			lightningLines[i] = lightningObj.GetComponent<LineRenderer>();
			lightningLines[i].material = lightningMaterial;
		}
		enableLightning(false);
		lightOfJusticeHalo.gameObject.SetActive(false);
		StartCoroutine(justiceRayRoutine());
	}

	private void JusticeRay_onDestroyed(Destructible d, int lastHitLayer)
	{
		// The cycle ends mid-step, so the colliders, lightning, halo and warnings are switched off
		// here.
		StopAllCoroutines();
		deathColAA.enabled = (deathColDepths.enabled = false);
		enableLightning(false);
		lightOfJusticeHalo.gameObject.SetActive(false);
		telegraphAA.SetActive(false);
		telegraphBelow.SetActive(false);
	}

	private void Update()
	{
	}

	public void FireJusticeRay()
	{
	}
}
