/*
 * Draws one unit's HUD marker. Callers set its state through the setters (target, lock, range,
 * distance, off-screen, unit type, names), then call Refresh, which turns that state into the
 * shown mesh, the spin, the anchor depth, the visibility and the name labels. Most setters only
 * store a value; SetName, SetIsTarget and SetUnitType change text or the material colour at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDEnemyMarker : MonoBehaviour
{
	public SuperTextMesh tName;

	public SuperTextMesh tDistance;

	public SuperTextMesh tNickname;

	public Image image;

	public MeshRenderer mr;

	public MeshFilter mf;

	public Mesh locked;

	public Mesh unlocked;

	public Mesh lockedInRange;

	public Mesh targetLocked;

	public Mesh targetUnlocked;

	public Mesh targetInRange;

	public Renderer renderer;

	public AutoRotate ar;

	[SerializeField]
	private SuperCameraAnchor trans;

	private const string suffixMeters = "m";

	private const string preSuffQuote = "\"";

	private string nickname;

	private string unitname;

	private float dist;

	private bool available;

	private bool isTarget;

	private bool offScreen;

	private UnitType unitType;

	private bool isLocked;

	private bool inRange;

	/// <summary>
	/// Green tint. SetUnitType gives it to the marker of allies, whales and enemies, and Refresh
	/// gives it to the labels of every unit type except enemy.
	/// </summary>
	private static Color COLOR_ALLIES = new Color(0f, 0.75f, 0.35f, 1f);

	public SuperCameraAnchor Anchor => trans;

	public void SetAvailable(bool a)
	{
		available = a;
	}

	public void SetIsTarget(bool b)
	{
		isTarget = b;
		if (b)
		{
			if (mr.material.color != Color.yellow)
			{
				mr.material.color = Color.yellow;
			}
		}
		else
		{
			// The yellow went onto this renderer's own copy, which now is its shared material too,
			// so the unit type's colour is put back on it.
			SetUnitType(unitType);
		}
	}

	public void ClearText()
	{
		tNickname.gameObject.SetActive(false);
		tName.gameObject.SetActive(false);
	}

	public void SetName(string s, string n)
	{
		unitname = s.ToUpper();
		// An empty nickname stays empty; any other is upper-cased and wrapped in quote marks, so
		// ace becomes "ACE". Labels are only written here while active, and hidden ones get their
		// text in Refresh.
		nickname = ((n == string.Empty) ? string.Empty : (preSuffQuote + n.ToUpper() + preSuffQuote));
		if (tNickname && tNickname.gameObject.activeInHierarchy)
		{
			tNickname.Text = nickname;
		}
		if (tName && tName.gameObject.activeInHierarchy)
		{
			// The name label is blanked when there is no nickname and otherwise gets s in its
			// given case; Refresh writes the upper-cased name instead.
			tName.Text = ((n == string.Empty) ? string.Empty : s);
		}
	}

	public void SetOffscreen(bool b)
	{
		offScreen = b;
	}

	public void SetDist(float dist)
	{
		this.dist = dist;
	}

	public void SetUnitType(UnitType u)
	{
		unitType = u;
		// Allies, whales and enemies get the green tint and every other type gets white; the
		// colour is compared first so an unchanged value is not written again.
		if (unitType == UnitType.allies || unitType == UnitType.whale || unitType == UnitType.enemy)
		{
			if (mr.material.color != COLOR_ALLIES)
			{
				mr.material.color = COLOR_ALLIES;
			}
		}
		else if (mr.material.color != Color.white)
		{
			mr.material.color = Color.white;
		}
	}

	public void SetLocked(bool l)
	{
		isLocked = l;
	}

	public void SetInRange(bool r)
	{
		inRange = r;
	}

	public void Refresh()
	{
		ar.enabled = isLocked;
		// Spins about the forward axis at 900 while in range and -240 otherwise; the rotator only
		// runs while the unit is locked.
		ar.rotAngle = Vector3.forward * (inRange ? 900f : (-240f));
		Anchor.transform.localPosition = new Vector3(Anchor.transform.localPosition.x, Anchor.transform.localPosition.y, dist);
		Anchor.distance = dist;
		if (gameObject.activeInHierarchy != !offScreen)
		{
			gameObject.SetActive(!offScreen);
		}
		if (isTarget)
		{
			// Unlocked markers use the unlocked mesh. Locked markers use the in-range mesh when in
			// range and the locked mesh when not. Targets use their own three meshes by the same
			// rule.
			mf.mesh = (isLocked ? (inRange ? targetInRange : targetLocked) : targetUnlocked);
		}
		else
		{
			mf.mesh = (isLocked ? (inRange ? lockedInRange : locked) : unlocked);
		}
		// Labels show for every unit that is not an enemy, and for an enemy only while it is the
		// target. Text is rewritten only when a label was inactive, so it is set once as the label
		// reappears.
		if (unitType != UnitType.enemy || isTarget)
		{
			if (!tNickname.gameObject.activeInHierarchy)
			{
				tNickname.gameObject.SetActive(true);
				if (tNickname.text != nickname)
				{
					tNickname.Text = nickname;
					if (unitType != UnitType.enemy && tNickname.color != COLOR_ALLIES)
					{
						tNickname.color = COLOR_ALLIES;
					}
					tNickname.Rebuild();
				}
				tNickname.ShowAllText();
			}
			if (!tName.gameObject.activeInHierarchy)
			{
				tName.gameObject.SetActive(true);
				if (tName.text != unitname)
				{
					if (unitType != UnitType.enemy && tName.color != COLOR_ALLIES)
					{
						tName.color = COLOR_ALLIES;
					}
					tName.Text = unitname;
					tName.Rebuild();
				}
				tName.ShowAllText();
			}
		}
		Anchor.Refresh();
	}

	public void Added()
	{
		mr.enabled = true;
	}

	public void Remove()
	{
		mr.enabled = false;
	}

	public void SetColor(Color color)
	{
	}
}
