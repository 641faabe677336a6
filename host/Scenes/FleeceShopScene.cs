using Fleece;
using UnityEngine;
using UnityEngine.UI;

// FleeceShopExample: the shopkeeper's text and the shop's buttons, each clicked by a key.
public static class FleeceShopScene
{
	public static void Build()
	{
		FleeceSample.Use("Data/Samples/FleeceShop");
		Transform canvas = SceneKit.Obj("canvas").transform;
		KeyButtons keys = canvas.gameObject.Add<KeyButtons>();
		Text shopkeep = SceneKit.Obj("shopkeep", canvas).Add<Text>();
		GameObject shopGo = SceneKit.Obj("shop", canvas);
		// Created bare first because the button callbacks below bind to this instance, so it must
		// exist before they are made.
		FleeceShopExample shop = shopGo.Add<FleeceShopExample>();

		GameObject items = SceneKit.Obj("items", canvas);
		// Item buttons sit under items, the object handed to the shop as shopItems below.
		FleeceSample.AddButton("potion", "Potion", items.transform, keys, KeyCode.Alpha1, () => shop.QueueItem("Potion"));
		FleeceSample.AddButton("rope", "Rope", items.transform, keys, KeyCode.Alpha2, () => shop.QueueItem("Rope"));
		FleeceSample.AddButton("lantern", "Lantern", items.transform, keys, KeyCode.Alpha3, () => shop.QueueItem("Lantern"));

		// Jumper ids 1 to 4 give the passages for welcome, selected item, purchase and cancel, in
		// that order.
		shopGo.Add<FleeceShopExample>(
			"shopkeepText", shopkeep,
			"saveData", SceneKit.Asset<DefaultParser>("Resources/Fleece/DefaultParser"),
			"welcomeText", new Jumper { id = 1 },
			"selectedItemText", new Jumper { id = 2 },
			"purchaseText", new Jumper { id = 3 },
			"cancelTransactionText", new Jumper { id = 4 },
			"shopItems", items,
			"continueButton", FleeceSample.AddButton("continue", "Continue", canvas, keys, KeyCode.Space, shop.Continue),
			"increaseButton", FleeceSample.AddButton("more", "One more", canvas, keys, KeyCode.UpArrow, shop.IncreaseAmount),
			"decreaseButton", FleeceSample.AddButton("fewer", "One fewer", canvas, keys, KeyCode.DownArrow, shop.DecreaseAmount),
			"purchaseButton", FleeceSample.AddButton("purchase", "Purchase", canvas, keys, KeyCode.Return, shop.Purchase),
			"cancelButton", FleeceSample.AddButton("cancel", "Cancel", canvas, keys, KeyCode.Backspace, shop.CancelPurchase));
	}
}
