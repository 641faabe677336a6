using UnityEngine.UI;

using UnityEngine;
using Fleece;

/// <summary>
/// A shop conversation run by a Drawstring. Button visibility follows State, and the quantity being
/// bought lives in saveData under queuedItemDataAmount.
/// </summary>
public class FleeceShopExample : MonoBehaviour, IDrawstring {
	//###############################
	// The Drawstring
	//###############################
	private Drawstring drawstring = new Drawstring();
	public Drawstring GetDrawstring() {
		return drawstring;
	}

	#region ShopExampleOnly
	//###############################
	// Unique to this Shop Example.
	// Used to track the current purchase amount and item state.
	//###############################
	public enum State {
		ItemSelected, Browsing, Talking,
	}
	// Support methods for quickly changing states.
	public void EnterState(State newState) {
		switch (newState) {
			case State.ItemSelected:
				increaseButton.gameObject.SetActive(true);
				decreaseButton.gameObject.SetActive(true);
				continueButton.gameObject.SetActive(false);
				purchaseButton.gameObject.SetActive(true);
				cancelButton.gameObject.SetActive(true);
				shopItems.SetActive(false);
				break;
			case State.Talking:
				increaseButton.gameObject.SetActive(false);
				decreaseButton.gameObject.SetActive(false);
				continueButton.gameObject.SetActive(true);
				purchaseButton.gameObject.SetActive(false);
				cancelButton.gameObject.SetActive(false);
				shopItems.SetActive(false);
				break;
			case State.Browsing:
				increaseButton.gameObject.SetActive(false);
				decreaseButton.gameObject.SetActive(false);
				continueButton.gameObject.SetActive(false);
				purchaseButton.gameObject.SetActive(false);
				cancelButton.gameObject.SetActive(false);
				shopItems.SetActive(true);
				break;
		}
	}
	#endregion
	//###############################
	// The Visible Text
	//###############################
	public Text shopkeepText;

	//###############################
	// Save Data
	//###############################
	public string queuedItemDataAmount = "ShopAmount";
	public string queuedItemDataName = "ShopSelectedItem";
	public DefaultParser saveData;

	//###############################
	// Jumpers
	//###############################
	public Jumper selectedItemText;		// What the Shopkeep says when the player first selects an item from the list.
	public Jumper cancelTransactionText;// What the Shopkeep says when the player cancels the purchase.
	public Jumper purchaseText;			// The Shopkeep's Text when a purchase is completed.
	public Jumper welcomeText;			// The text that plays by default when this shop is entered.

	void OnEnable() {
		// Listen for Run Command events from the Drawstring.
		drawstring.RunCommandEvent += RunCommand;
	}
	void OnDisable() {
		// Always unsubscribe.
		drawstring.RunCommandEvent -= RunCommand;
	}

	//###############################
	// Buttons (to hide/un-hide)
	//###############################
	public Button increaseButton;
	public Button decreaseButton;
	public Button continueButton;
	public Button purchaseButton;
	public Button cancelButton;
	public GameObject shopItems;

	// Quickly get and set the amount we're buying.
	private DefaultParser.StringData itemData;
	private DefaultParser.IntData amountData;
	/// <summary>
	/// Every read and write goes to saveData, so passage text sees the same value. If there is no
	/// int data under that name, the getter returns -1 and the setter does nothing.
	/// </summary>
	public int shopAmount {
		get {
			amountData = saveData.GetIntData(queuedItemDataAmount);
			if (amountData != null) {
				return amountData.data;
			} else {
				Debug.Log("Invalid data name!");
				return -1;
			}
		}
		set {
			amountData = saveData.GetIntData(queuedItemDataAmount);
			if (amountData != null) {
				amountData.data = value;
			}
			else {
				Debug.Log("Invalid data name!");
			}
		}
	}

	//###############################
	// Initializing the Shop
	//###############################
	// Called by buttons in the menu.
	public void QueueItem(string itemName) {
		itemData = saveData.GetStringData(queuedItemDataName);
		if (itemData != null) {
			itemData.data = itemName;
		}
		// The quantity restarts at 1, so decreasing stays disabled until the first increase.
		decreaseButton.interactable = false;

		// Always reset the shop amount when we select a new item.
		shopAmount = 1;

		EnterState(State.ItemSelected);
		// Runs after the amount reset so the passage text shows the new quantity.
		Begin(selectedItemText.passage);
	}
	/// <summary>
	/// Opens on the welcome passage in Talking, so only the continue button is visible.
	/// </summary>
	public void Start() {
		Begin(welcomeText.passage);
		EnterState(State.Talking);
	}

	//###############################
	// Advancing Dialogue
	//###############################
	public void Begin(Passage passage) {
		SetText(drawstring.Begin(passage));
	}
	// Called by the Continue Button during dialogue.
	public void Continue() {
		SetText(drawstring.Continue());
	}
	//###############################
	// Purchasing Items
	//###############################
	public void Purchase() {
		Begin(purchaseText.passage);
		EnterState(State.Talking);
	}
	public void CancelPurchase() {
		Begin(cancelTransactionText.passage);
		EnterState(State.Browsing);
	}
	//###############################
	// Purchase Amount
	//###############################
	public void IncreaseAmount() {
		shopAmount++;
		Begin(selectedItemText.passage);
		decreaseButton.interactable = true;
	}
	public void DecreaseAmount() {
		if (shopAmount > 1) {
			shopAmount--;
			Begin(selectedItemText.passage);
		}
		// Recomputed after every decrease so the button disables itself once the amount reaches 1.
		decreaseButton.interactable = shopAmount > 1;
	}

	//###############################
	// Displaying Text
	//###############################
	public void SetText(string text) {
		shopkeepText.text = text;
	}

	//###############################
	// Run Commands
	//###############################
	public bool RunCommand(string command, string[] args, Parser parser, Passage passage) {
		// Returns true only for the commands handled here; any other command returns false.
		switch (command) {
			case "restartshop":
				Debug.Log("Restarting shop!");
				EnterState(State.Browsing);
				return true;
			case "amountspelled":
				// Sets the word the parser inserts for this command. For example, 3 gives "three"
				// and 1 gives "a". Anything outside 1 to 10, including -1, gives "too many".
				switch (shopAmount) {
					case 1:
						parser.commandInsertString = "a";
						break;
					case 2:
						parser.commandInsertString = "two";
						break;
					case 3:
						parser.commandInsertString = "three";
						break;
					case 4:
						parser.commandInsertString = "four";
						break;
					case 5:
						parser.commandInsertString = "five";
						break;
					case 6:
						parser.commandInsertString = "six";
						break;
					case 7:
						parser.commandInsertString = "seven";
						break;
					case 8:
						parser.commandInsertString = "eight";
						break;
					case 9:
						parser.commandInsertString = "nine";
						break;
					case 10:
						parser.commandInsertString = "ten";
						break;
					default:
						parser.commandInsertString = "too many";
						break;
				}
				return true;
			default:
				return false;
		}
	}
}
