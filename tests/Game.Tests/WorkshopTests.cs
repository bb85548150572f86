using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;
using Mode = SteamworksParameter.StageMode;
using Cat = SteamworksParameter.StageCategory;
using Order = SteamworksParameter.SubscribedOrderType;
using Query = SteamworksRequestPublishedItemsCommand.CommandParameter;

/// <summary>
/// Steam Workshop through the game's own SteamworksController, as the stage editor's publish path and
/// the Workshop browser (SubscribeMapApplication) drive it; the Workshop is the stand-in's folder.
/// </summary>
public class WorkshopTests
{
	GameRun run = new GameRun().Boot("Title", "", 60);
	SteamworksController c;
	IWorkShopItem[] list;
	uint page;
	IWorkShopItem uploaded;
	string Ws => Path.Combine(run.DataDir, "Workshop");

	public WorkshopTests()
	{
		Assert.True(GameSystem.steamworksManager != null, run.Tail());
		// As SubscribeMapApplication.Setup / MapEditorApplication do.
		c = GameSystem.steamworksManager.StartApplication().CreateController();
		c.AddSubscribeListener((items, p) => { list = items; page = p; });
		c.AddUploadListener(item => uploaded = item);
		GameSystem.CaptureManager.StartCaptureMode();
	}

	void Wait() { run.Step(1).StepUntil(c.IsReady); }

	// The stage editor's publish step: its upload folder (CreateUploadMapData), then create or update.
	IWorkShopItem Publish(string name, Mode mode = Mode.Normal, Cat cat = Cat.Puzzle, bool update = false)
	{
		if (!File.Exists(SteamworksParameter.sourcefolder + "/" + name + ".level")) Stage(name);
		var ed = RuntimeHelpers.GetUninitializedObject(typeof(GUIMapEditorCommandManager));
		typeof(GUIMapEditorCommandManager).GetMethod("CreateUploadMapData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ed, new object[] { name });
		uploaded = null;
		c.UploadItem(new SteamworksRequestUploadItemCommand.CommandParameter(name, "me", mode, cat, 2, "about " + name, update));
		Wait();
		return uploaded;
	}

	// A stage made and saved as the stage editor does.
	static StageBuilder Stage(string name)
	{
		var b = new StageBuilder(new GameObjectManager());
		b.CreateNewStage(name, "me", "Area0");
		while (b.BuilderMoveNext()) { }
		return b;
	}

	// A one-page title search (the upload window's) answers without setting the controller ready.
	void Browse(Query q) { list = null; c.SubscribedItems(q); run.Step(1).StepUntil(() => c.IsReady() || list != null); }

	[Fact]
	public void WorkshopPublishStage()
	{
		Assert.Equal(new[] { 6, 9 }, Stage("pub").CheckPublish()); // no start or goal point yet: the editor refuses
		bool none = false;
		Browse(new Query(() => none = true, "pub", true)); // the editor asks for its own item by title first
		Assert.True(none);
		var item = Publish("pub", Mode.Hard, Cat.Battle);
		string dir = Path.Combine(Ws, item.publishedFileID.ToString());
		Assert.True(File.Exists(dir + "/content/pub.level") && File.Exists(dir + "/content/pub/pub_0.level"));
		Assert.True(File.Exists(dir + "/preview.jpeg"));
		string json = File.ReadAllText(dir + "/item.json");
		foreach (string s in new[] { "\"pub\"", "about pub", "\"Battle\"", "\"Hard\"", "\"Small\"" }) Assert.Contains(s, json);
		Browse(new Query(() => { }, "pub", false)); // found now: publishing again updates the same item
		Assert.Single(list);
		Assert.Equal(item.publishedFileID, Publish("pub", Mode.Easy, Cat.Battle, true).publishedFileID);
		Browse(new Query(() => { }));
		var got = Assert.Single(list); // metadata read back
		Assert.Equal(("pub", "me", "Easy", "Battle", "about pub"), (got.title, got.author, got.stageMode, got.stageCategory, got.description));
	}

	[Fact]
	public void WorkshopBrowseSortFilterPages()
	{
		for (int i = 1; i <= 55; i++) Publish("s" + i, i % 5 == 0 ? Mode.Hard : Mode.Normal);
		Browse(new Query(() => { }));
		Assert.Equal(50, list.Length);
		Assert.Equal(new[] { "s55", "s54" }, list.Take(2).Select(x => x.title));
		Assert.Equal("me", list[0].author);
		Assert.False(c.IsSubscribedCompleted());
		Browse(new Query(page + 1));
		Assert.Equal(55, list.Length);
		Assert.Equal("s1", list[54].title);
		Assert.True(c.IsSubscribedCompleted());
		Browse(new Query(Order.PublicationDate, true, new[] { Mode.Hard }, null, null, () => { }));
		Assert.Equal(11, list.Length);
		Assert.All(list, x => Assert.Equal("Hard", x.stageMode));
		c.RequestVoteItem(new SteamworksRequestVoteItemCommand.CommandParameter(list[10], true));
		Wait();
		Browse(new Query(Order.Vote, true, null, null, null, () => { }));
		Assert.Equal("s5", list[0].title);
	}

	[Fact]
	public void WorkshopDownloadStage()
	{
		Publish("dl");
		Browse(new Query(() => { }));
		IWorkShopItem got = null;
		c.DownloadItem(new SteamworksRequestDownloadItemCommand.CommandParameter(0, item => got = item));
		Wait();
		Assert.Equal("dl", got.fileName);
		Assert.True(File.Exists(got.folderName + "/dl.level"));
		var load = new StageBuilder(new GameObjectManager()); // as SubscribeMapApplication.LoadStage
		load.LoadStage(got.fileName, got.folderName + "/");
		while (load.BuilderMoveNext()) { }
		Assert.Equal(1, load.GetAreaCount());
	}

	[Fact]
	public void WorkshopVote()
	{
		Publish("a");
		Publish("b");
		Browse(new Query(() => { }));
		var a = list[1];
		c.RequestVoteItem(new SteamworksRequestVoteItemCommand.CommandParameter(a, true));
		Wait();
		Browse(new Query(Order.Vote, true, null, null, null, () => { }));
		Assert.Equal("a", list[0].title);
		Assert.Equal(1u, list[0].votesUpNumber);
		Assert.Equal("RANK5", list[0].stageRank);
		c.RequestVoteItem(new SteamworksRequestVoteItemCommand.CommandParameter(a, false));
		Wait();
		Browse(new Query(Order.Vote, true, null, null, null, () => { }));
		var again = list.Single(x => x.title == "a");
		Assert.Equal((0u, 1u), (again.votesUpNumber, again.votesDownNumber));
	}

	[Fact]
	public void WorkshopFavourite()
	{
		Publish("f");
		Browse(new Query(() => { }));
		c.RequestRequestFavoriteItem(new SteamworksRequestFavoliteItemCommand.CommandParameter(list[0]));
		Wait();
		Assert.Contains("favolite success", run.Log);
		Assert.Matches("\"favorites\": \\[\\s*" + list[0].publishedFileID, File.ReadAllText(Path.Combine(Ws, "user.json")));
	}
}
