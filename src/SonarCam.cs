/*
 * Renders an overhead orthographic sonar view for one player. Each LateUpdate it sits 20000 units
 * above the player's ship, looks straight down turned with the ship's yaw, eases its orthographic
 * size between zoom and zoom times zoomFactor, and picks a culling mask from the zoom state. Fog
 * is switched off for this camera's render only, and the player's sonar materials receive the
 * ship's height.
 */
using UnityEngine;

public class SonarCam : MonoBehaviour
{
	[SerializeField] private PlayerFlyer player;

	[SerializeField] private Camera cam;

	public float zoomFactor = 18f;

	public float zoom = 3000f;

	private bool zoomOut;

	public LayerMask cullClose;

	public LayerMask cullFar;

	public RenderTexture p1RT;

	public RenderTexture p2RT;

	public Kino.AnalogGlitch aGlitch;

	public Material[] playerSonarCloseMaterial;

	public Material[] playerSonarHazardMaterial;

	public Material[] playerSonarHazardWarningMaterial;

	private Vector3 nextHeading;

	private bool revertFogState = true;

	public bool Zooming
	{
		get
		{
			return zoomOut;
		}
		set
		{
			zoomOut = value;
		}
	}

	public void SetJamStatus(bool jammed)
	{
		aGlitch.enabled = jammed;
	}

	private void OnPreRender()
	{
		// The current fog setting is stored before clearing it, so OnPostRender restores whatever
		// the other cameras use.
		revertFogState = RenderSettings.fog;
		RenderSettings.fog = false;
	}

	private void OnPostRender()
	{
		RenderSettings.fog = revertFogState;
	}

	private void Awake()
	{
		// Detaching makes the camera follow only the player's position and yaw, not pitch or roll.
		transform.parent = null;
		// Player ID 0 renders into p1RT and any other ID into p2RT.
		cam.targetTexture = ((player.PlayerID != 0) ? p2RT : p1RT);
	}

	private void followPlayer()
	{
		cam.cullingMask = (zoomOut ? cullFar : cullClose);
		// For example, zooming out with zoom 3000 and zoomFactor 18 targets a size of 54000.
		cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoomOut ? (zoom * zoomFactor) : zoom, Time.deltaTime * 5f);
		transform.position = new Vector3(player.Trans.position.x, player.Trans.position.y + 20000f, player.Trans.position.z);
		transform.rotation = Quaternion.Euler(90f, player.Trans.eulerAngles.y, 0f);
		cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, zoomOut ? (zoom * zoomFactor) : zoom, Time.deltaTime * 5f);
	}

	private void LateUpdate()
	{
		if (!player)
		{
			return;
		}
		followPlayer();
		// Only the close material array's length is checked. The two hazard arrays are indexed by
		// the same player ID and must be at least as long.
		if (playerSonarCloseMaterial != null && playerSonarCloseMaterial.Length > player.PlayerID)
		{
			// Only the y of _PlanePosition is set, to the ship's height.
			playerSonarCloseMaterial[player.PlayerID].SetVector("_PlanePosition", new Vector4(0f, player.Trans.position.y, 0f, 0f));
			playerSonarHazardMaterial[player.PlayerID].SetVector("_PlanePosition", new Vector4(0f, player.Trans.position.y, 0f, 0f));
			playerSonarHazardWarningMaterial[player.PlayerID].SetVector("_PlanePosition", new Vector4(0f, player.Trans.position.y, 0f, 0f));
		}
	}
}
