/*
 * Builds the editor's top menu bar: a test-play button, an execute button, File and Area drop-down
 * menus and an optional publish button, each routed to a slot of the GUICommand array given to
 * AddListeners. Click handlers are attached at initialization but read the array only when
 * clicked, so AddListeners must precede any click. Start mode limits the bar to the File menu and
 * shows the canvas mask, while execute mode disables test play and the menus.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIMenubar : GUIEntity<GUIMenubar>
{
	/// <summary>
	/// Values index childItem and childEntity and follow the child order in GetDefaultPresetAsset.
	/// </summary>
	private enum ItemID
	{
		TestPlay = 0,
		Execute,
		ListStart,
		File = ListStart, 
		Area,
		Publish
	}

	/// <summary>
	/// From its uses: 0 File actions in start mode, 1 File actions otherwise, 2 Area actions, 3
	/// execute, 4 publish, 5 test play.
	/// </summary>
	private GUICommand[] commands;
	Button testButton { get { return childItem[(int)ItemID.TestPlay].GetComponent<Button>(); } }
	Button executeButton { get { return childItem[(int)ItemID.Execute].GetComponent<Button>(); } }
	/// <summary>
	/// Null when the asset defines fewer than five children; no publish handler is attached then.
	/// </summary>
	Button publishButton { get { return (int)ItemID.Publish < childItem.Length ? childItem[(int)ItemID.Publish].GetComponent<Button>() : null; } }

	public bool isExecute 
	{
		set
		{
			var selectable = childItem[(int)ItemID.TestPlay].GetComponent<Selectable>();
			// true disables test play and every valid entry from File onward; the execute button
			// is left as it is.
			selectable.interactable = value == false;

			for(var id = (int)ItemID.ListStart; id < childEntity.Length; id++)
			{
				if (childEntity[id].invalidate)
					continue;

				var itemObj = childEntity[id].selfItem;
				var item = itemObj.GetComponent<Selectable>();

				item.interactable = value == false;
			}
		}
	}

	public bool isStartMode {
		get {
			// Start mode is read back from the execute button, which BeginStartMode disables and
			// EndStartMode re-enables; isExecute never touches it.
			return executeButton.interactable == false;
		}
		set {
			if (value) BeginStartMode();
			else EndStartMode();

			// The mask is found by its instantiated name under the bar's canvas.
			var mask = canvas.transform.Find ("mask(Clone)");
			mask.gameObject.SetActive (value);
		}
	}

	public GUIMenubar()
	{
		initializeAction += (data) => {
			testButton.onClick.AddListener(() => {
				var testplay = commands[5].GetCommand<System.Action<Button>>();
				testplay(testButton);
			});
			executeButton.onClick.AddListener(() => {
				var execute = commands[3].GetCommand<System.Action>();
				execute();
			});
			if (publishButton == null)
				return;
			publishButton.onClick.AddListener(() => {
				var publish = commands[4].GetCommand<System.Action>();
				publish();
			});
		};
	}

	public override GameObject Initialize(GUIInitializeActionData data) 
	{ 
		var gObj = base.Initialize(data);
		// Tags the whole canvas, not just the bar.
		SetTag(canvas.transform, ProcessRootObject.Tag);
		return gObj;
	}
	
	public void AddListeners(GUICommand[] commands)
	{
		this.commands = commands;
	}
	
	public virtual void SetActive(bool value)
		{ selfItem.SetActive(value); }

	void BeginStartMode()
	{
		for(var id = 0; id < childEntity.Length; id++)
		{
			if (childEntity[id].invalidate)
				continue;

			var itemObj = childEntity[id].selfItem;
			var item = itemObj.GetComponent<Selectable>();

			// File stays usable and switches to its Start item set; test play is disabled and
			// hidden, and every other entry is disabled.
			if(id == (int)ItemID.File)
			{
				item.interactable = true;
				var menu = item as GUIMenu;
				menu.SetItems(GUIParameter.MenuCommandTypeID.Start);
			}
			else
			{
				item.interactable = false;
				if (id == (int)ItemID.TestPlay)
				{
					itemObj.SetActive(false);
				}
			}
		}
	}

	void EndStartMode()
	{
		for(var id = 0; id < childEntity.Length; id++)
		{
			if (childEntity[id].invalidate)
				continue;

			var itemObj = childEntity[id].selfItem;

			if (id == (int)ItemID.TestPlay)
			{
				itemObj.SetActive(true);
			}

			var item = itemObj.GetComponent<Selectable>();
			item.interactable = true;

			if(id == (int)ItemID.File)
			{
				var menu = item as GUIMenu;
				// A File entry that is not a GUIMenu stays enabled and keeps its items.
				if (menu == null)
					continue;
				menu.SetItems(GUIParameter.MenuCommandTypeID.Normal);
			}
		}
	}

	public void OnSelectItemFile(GUIMenu.ActionData data) 
	{
		// Start and normal modes use command sets 0 and 1, and data.arg picks the action within
		// the chosen set.
		var funcID = isStartMode ? 0 : 1;
		var callback = commands[funcID].GetCommand<System.Action>(data.arg);
		callback();
	}

	public void OnSelectItemArea(GUIMenu.ActionData data)
	{ 
		// data.arg picks the action within command set 2.
		var callback = commands[2].GetCommand<System.Action>(data.arg);
		callback();
	}

	public static new GUIAsset GetDefaultPresetAsset() 
	{
		// Child order must match ItemID: test play, execute, File, Area, publish.
		return new GUIAsset("Prefabs/Application/UI/bar") {
			className = "GUIMenubar",
			labelNames = new[] {"ME_MENU_04" },
			itemNames = new[] {
								"ME_MENU_04",
								"ME_MENU_03",
								"ME_MENU_02",
								"ME_MENU_01",
								"ME_MENU_00",
								},
			offset = new Vector3(0, 495),

			child = new GUIAsset[] {
				// test play
				new GUIAsset("Prefabs/Application/UI/menubutton") {
					className = "GUIButton", 
					offset = new Vector3(-750, -90),
					space = new Vector3(70, 0),
					labelNames = new[] { "ME_MENU_05" },
				},
				// execute
				new GUIAsset("Prefabs/Application/UI/button") {
					className = "GUIButton", 
					offset = new Vector3(-555, 0),
					space = new Vector3(70, 0),
					offsetType = GUIAsset.OffsetTypes.None,
					labelNames = new[] {"ME_MENU_04"},
				},
				// file
				new GUIAsset("Prefabs/Application/UI/menubar") {
					className = "GUIMenu",
					offset = new Vector3(-555, 0),
					space = new Vector3(70, 0),
					actionNames = new[] { "OnSelectItemFile" },
					interactable = true,

					labelNames = new[] {"ME_MENU_03"},

					itemNames = new[] {
										"ME_MENU_DROP_00",
										"ME_MENU_DROP_01",
										"ME_MENU_DROP_02",
										"ME_MENU_DROP_03",
										"ME_MENU_DROP_04",
										string.Empty,
										"ME_MENU_DROP_00",
										"ME_MENU_DROP_03",
										"ME_MENU_DROP_04",
									 },
				},
				// area
				new GUIAsset("Prefabs/Application/UI/menubar") {
					className = "GUIMenu",
					offset = new Vector3(-555, 0),
					space = new Vector3(70, 0),
					actionNames = new[] { "OnSelectItemArea" },
					interactable = true,

					labelNames = new[] {"ME_MENU_02"},

					itemNames = new[] {"ME_MENU_DROP_05",
									   "ME_MENU_DROP_06",
									   "ME_MENU_DROP_07",
									   },
				},
				// publish
				new GUIAsset("Prefabs/Application/UI/button") {
					className = "GUIButton", 
					offset = new Vector3( -555, 0),
					space = new Vector3(70, 0),
					labelNames = new[] {"ME_MENU_01"},
				},
			}
		};
	}

}
