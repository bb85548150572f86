/*
 * Hides every stock it includes when created and shows them again when it breaks or when a single
 * stock is removed, by turning each stock's renderer and body components on or off.
 */
using UnityEngine;

public class GeneratableMoldBase : StockMold {
	public GeneratableMoldBase(PhysicsObjectManager physicsObjectManager) :
		base(physicsObjectManager) {

	}

	protected void SetVisibleStockAll(bool isVisible) {
		foreach (PhysicsObject item in IncludeObject) {
			SetVisibleStock(isVisible, item);
		}
	}

	/// <summary>
	/// Null or destroyed items are skipped through the Unity bool test.
	/// </summary>
	protected static void SetVisibleStock(bool isVisible, PhysicsObject item) {
		if (item) {
			item.GetComponent<Renderer>().enabled = isVisible;
			item.body.enabled = isVisible;
		}
	}

	public override void OnCreate() {
		base.OnCreate();
		SetVisibleStockAll(false);
	}

	public override void OnBreak() {
		base.OnBreak();
		SetVisibleStockAll(true);
	}

	protected override void OnRemove(PhysicsObject stock) {
		base.OnRemove(stock);
		SetVisibleStock(true, stock);
	}

}
