using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode = SteamworksParameter.StageMode;

/// <summary>
/// The Workshop browser (SubscribeMapApplication) from the title's Subscribe button, driven by key scripts
/// (Return = OK, Escape = cancel, W/S/A/D = directions, I/U = next/previous sort tab).
/// </summary>
public class SubscribeMapTests
{
	GameRun run;

	// Stages published as the stage editor does (its upload folder, then an upload), then a fresh boot of the title.
	void Start(int stages)
	{
		run = new GameRun().Boot("Title", "", 60);
		var c = GameSystem.steamworksManager.StartApplication().CreateController();
		IWorkShopItem up = null;
		c.AddUploadListener(item => up = item);
		GameSystem.CaptureManager.StartCaptureMode();
		for (int i = 1; i <= stages; i++)
		{
			string name = "s" + i;
			var b = new StageBuilder(new GameObjectManager());
			b.CreateNewStage(name, "me", "Area0");
			while (b.BuilderMoveNext()) { }
			var ed = RuntimeHelpers.GetUninitializedObject(typeof(GUIMapEditorCommandManager));
			typeof(GUIMapEditorCommandManager).GetMethod("CreateUploadMapData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ed, new object[] { name });
			c.UploadItem(new SteamworksRequestUploadItemCommand.CommandParameter(name, "me", i % 5 == 0 ? Mode.Hard : Mode.Normal, SteamworksParameter.StageCategory.Puzzle, 2, "about " + name, false));
			run.Step(1).StepUntil(c.IsReady);
			if (i == 3) { c.RequestVoteItem(new SteamworksRequestVoteItemCommand.CommandParameter(up, true)); run.Step(1).StepUntil(c.IsReady); }
		}
		run = new GameRun(keepData: true).Boot("Title", "", 100);
		Keys("Return"); // any key: the menu slides in
		run.Step(100);
		Keys("S", "S", "Return"); // down to Subscribe, OK
		run.StepUntil(() => App != null && App.IsInitialized, 600);
	}

	// Taps the keys one after another, 8 frames apart, from the next frame on.
	void Keys(params string[] keys)
	{
		int f = Time.frameCount + 1;
		UnityEngine.Input.LoadKeyScript(string.Join("\n", keys.Select((k, i) => (f + 8 * i) + " tap " + k)));
		run.Step(8 * keys.Length + 2);
	}

	static SubscribeMapApplication App => GameSystem.ApplicationManager.FindApplication<SubscribeMapApplication>();
	static string SystemText => GameObject.Find("SubscribeMapCanvas(Clone)").GetComponentInChildren<GUISystemWindow>().transform.Find("Text").GetComponent<Text>().text;
	static Transform Base => GameObject.Find("SubscribeMapCanvas(Clone)").transform.Find("Base");
	static string Txt(string path) => Base.Find(path).GetComponent<Text>().text;
	// The list's cells, row by row, six columns (title, author, mode, category, size, rank).
	static string Cell(int row, int col) => Base.Find("WorkShopItemPanel/Body/List").GetChild(row * 6 + col).Find("Text").GetComponent<Text>().text;

	[Fact]
	public void SubscribeMapBrowseSortFilterPages()
	{
		Start(55); // newest first, 50 a page; s3 has a vote, every fifth stage is Hard
		Assert.Equal(("s55", "me", "Hard", "Puzzle", "Small"), (Cell(0, 0), Cell(0, 1), Cell(0, 2), Cell(0, 3), Cell(0, 4)));
		Assert.Equal(("s54", "Normal"), (Cell(1, 0), Cell(1, 2)));
		Assert.Equal("1/50", Txt("WorkShopItemPage/Text"));
		Keys("S", "S");
		Assert.Equal("3/50", Txt("WorkShopItemPage/Text"));
		Assert.Equal("Description: about s53", Txt("WorkShopItemDescriptionPanel/Description/Text"));
		Keys("I"); // sort by votes
		Assert.Equal(("s3", "1/50"), (Cell(0, 0), Txt("WorkShopItemPage/Text")));
		Assert.Equal("Rating: 100%(1 votes)", Txt("WorkShopItemDescriptionPanel/Extend/Rank/Text"));
		Keys("U"); // by date again
		Assert.Equal("s55", Cell(0, 0));
		// Right to the filters, down to Hard and tick it, down past the last filter onto the search button, OK.
		Keys("D", "S", "S", "Return", "S", "S", "S", "S", "S", "S", "S", "Return");
		Assert.Equal(("s55", "s50", "1/11"), (Cell(0, 0), Cell(1, 0), Txt("WorkShopItemPage/Text")));
		Assert.All(Enumerable.Range(0, 10), r => Assert.Equal("Hard", Cell(r, 2)));
		// Untick Hard and search again: all stages, 50 of them; the button then fetches the next page.
		Keys("W", "W", "W", "W", "W", "W", "W", "Return", "S", "S", "S", "S", "S", "S", "S", "Return");
		Assert.Equal(("s54", "1/50", "More"), (Cell(1, 0), Txt("WorkShopItemPage/Text"), Txt("Filter/Search/Text")));
		Keys("Return");
		Assert.Equal("1/55", Txt("WorkShopItemPage/Text"));
		Keys("A", "S"); // back to the list
		Assert.Equal("2/55", Txt("WorkShopItemPage/Text"));
		NoErrorInBrowser();
	}

	// From the list, OK, yes (download), yes (play): the stage runs in the main game.
	void Play()
	{
		Keys("Return");
		Assert.Equal("Download this stage?", SystemText);
		Keys("Return");
		run.StepUntil(() => SystemText == "Play this stage?");
		Keys("Return");
		run.StepUntil(Playing);
	}

	// Exceptions are logged (as Unity does), not thrown: none may be logged, and no play leaves its HUD over the browser.
	void NoErrorInBrowser()
	{
		Assert.DoesNotContain("Exception", run.Log);
		Assert.Null(GameObject.Find("HudCanvas(Clone)"));
	}

	static bool Playing() => MainGamePersistData.MainGameProcess != null && MainGamePersistData.MainGameProcess.IsInitialized;
	static GameObject Result => GameObject.Find("SubscribeMapCanvas(Clone)").transform.Find("Result").gameObject;

	[Fact]
	public void SubscribeMapDownloadAndPlay()
	{
		Start(2);
		Keys("S"); // s1
		Play();
		Assert.Contains("LoadStage:s1", run.Log);
		Assert.True(File.Exists(Path.Combine(run.DataDir, "Workshop/1/content/s1.level")));
		Assert.False(Base.gameObject.activeSelf);
		Assert.Equal(1, MainGamePersistData.MainGameProcess.StageBuilder.GetAreaCount());
		run.Step(120);
		Keys("Escape"); // leave the stage: the result menu
		run.StepUntil(() => Result.activeSelf);
		Assert.Equal("Good", Result.transform.Find("Cursor/Text").GetComponent<Text>().text);
		NoErrorInBrowser();
	}

	[Fact]
	public void SubscribeMapVoteFavouriteRetry()
	{
		Start(2);
		Play(); // s2, id 2
		Keys("Escape");
		run.StepUntil(() => Result.activeSelf);
		string user = Path.Combine(run.DataDir, "Workshop/user.json");
		Keys("Return"); // Good
		Assert.Equal("You rated this stage Good.", SystemText);
		Assert.Matches("\"votes\": \\{\\s*\"2\": true", File.ReadAllText(user));
		Keys("Return", "S", "S", "Return"); // close the message; Favourite
		Assert.Equal("Added to your favourites.", SystemText);
		Assert.Matches("\"favorites\": \\[\\s*2", File.ReadAllText(user));
		Keys("Return", "S", "S", "Return"); // close; Retry: the same stage again
		var first = MainGamePersistData.MainGameProcess;
		run.StepUntil(() => Playing() && MainGamePersistData.MainGameProcess != first);
		Assert.False(Result.activeSelf);
		Keys("Escape");
		run.StepUntil(() => Result.activeSelf);
		Keys("S", "S", "S", "S", "S", "Return"); // Back to the list
		Assert.True(Base.gameObject.activeSelf);
		Keys("S");
		Assert.Equal("2/2", Txt("WorkShopItemPage/Text"));
		NoErrorInBrowser();
	}
}
