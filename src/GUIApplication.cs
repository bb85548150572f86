using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the menu screens built from prefabs. Initialization loads the prefabs, lets the subclass
/// set them up and fades in; finishing fades out, runs the wait step, disposes the objects, leaves
/// the manager and then sets up what comes next.
/// </summary>
public abstract class GUIApplication : ApplicationBase
{
	/// <summary>
	/// In the order LoadPrefabs was given the paths.
	/// </summary>
	protected Object[] prefabs;
	protected GameObject[] gameobject;
	protected GameObject[] windows;
	protected GUISystemWindow systemWindow;
	protected GameObject systemWindowObject;

	/// <summary>
	/// The process that opened this screen and waits for it to end (the pause's wait process); null
	/// when the screen was opened on its own.
	/// </summary>
	protected ProcessBase waitProcess;
	protected bool isFadeIn = true;
	protected bool isFadeOut = true;

	/// <summary>
	/// The first object Setup made, by convention the screen's canvas.
	/// </summary>
	protected GameObject canvas
	{
		get { return gameobject[0]; }
	}

	public GUIApplication(string name) : base(name)
	{
	}

	public GUIApplication(string name, ProcessBase parent) : base(name)
	{
		waitProcess = parent;
	}

	public static string ConvertString(string s)
	{
		return Message.Get(s);
	}

	/// <summary>
	/// Areas of the story stage have a text named stage_area; other areas show the name they were
	/// given in the editor.
	/// </summary>
	public static string GetAreaName(string stageName, string areaName)
	{
		string id = stageName + "_" + areaName;
		return Message.CheckID(id) ? ConvertString(id) : areaName;
	}

	public abstract IEnumerator LoadPrefabs();

	public abstract IEnumerator Setup();

	protected IEnumerator LoadPrefabs(params string[] paths)
	{
		prefabs = new Object[paths.Length];
		for (int i = 0; i < paths.Length; i++)
		{
			var request = Resources.LoadAsync(paths[i], typeof(GameObject));
			yield return new WaitCondition(() => request.isDone);
			prefabs[i] = request.asset;
		}
	}

	/// <summary>
	/// windows follows the order of names; each is a child of root.
	/// </summary>
	protected void AttachWindow(GameObject root, params string[] names)
	{
		windows = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			windows[i] = root.transform.Find(names[i]).gameObject;
		}
	}

	/// <summary>
	/// The system window is put on the canvas, hidden until it is activated.
	/// </summary>
	protected void SetupSystemPanel(Object prefab)
	{
		systemWindowObject = Object.Instantiate(prefab) as GameObject;
		systemWindow = systemWindowObject.GetComponent<GUISystemWindow>();
		systemWindow.AttachRoot(canvas, GUISystemWindow.ButtonType.No);
	}

	protected override IEnumerator InitializeProcess()
	{
		var load = new EnumerateUpdate(LoadPrefabs());
		while (load.MoveNext())
		{
			yield return null;
		}

		var setup = new EnumerateUpdate(Setup());
		while (setup.MoveNext())
		{
			yield return null;
		}

		// The fades keep running while the game beneath is paused.
		if (isFadeIn)
		{
			FadeManager.FadeIn(Color.black, FadeSpeed.DefaultSpeed, true);
			while (!FadeManager.IsEnd)
			{
				yield return null;
			}
		}
	}

	public override IEnumerator UpdateApplication()
	{
		while (true)
		{
			yield return null;
		}
	}

	protected override IEnumerator FinalizeProcess()
	{
		while (!IsReadyEnd())
		{
			yield return null;
		}

		if (isFadeOut)
		{
			FadeManager.FadeOut(Color.black, FadeSpeed.DefaultSpeed, false, true);
			while (!FadeManager.IsEnd)
			{
				yield return null;
			}
		}

		var wait = new EnumerateUpdate(FinalizeWaitProcess());
		while (wait.MoveNext())
		{
			yield return null;
		}

		Dispose();

		var finalize = base.FinalizeProcess();
		while (finalize.MoveNext())
		{
			yield return null;
		}

		SetupNext();
	}

	protected virtual bool IsReadyEnd()
	{
		return true;
	}

	/// <summary>
	/// Runs after the fade-out, before the objects are disposed.
	/// </summary>
	protected virtual IEnumerator FinalizeWaitProcess()
	{
		yield break;
	}

	public virtual void Dispose()
	{
		foreach (var obj in gameobject)
		{
			Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Fades back in for the screen this one returns to (the pause menu), which comes back without a
	/// fade of its own.
	/// </summary>
	protected virtual void SetupNext()
	{
		FadeManager.FadeIn(Color.black, FadeSpeed.DefaultSpeed, true);
	}
}
