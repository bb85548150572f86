using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorDump
{
	public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	public static string Dump()
	{
		var sw = new StringWriter();
		foreach (var g in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(t => t.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject))
		{
			if (!(g.transform is RectTransform r) ) continue;
			var root = g.transform.root;
			var c = new Vector3[4]; r.GetWorldCorners(c);
			var a = root.InverseTransformPoint(c[0]); var b = root.InverseTransformPoint(c[2]);
			var comps = string.Join(",", g.GetComponents<Component>().Skip(1).Select(x => x.GetType().Name));
			var txt = g.GetComponents<UnityEngine.UI.Text>().Select(x => x.text).FirstOrDefault();
			sw.WriteLine($"{Path(g.transform)}#{g.transform.GetSiblingIndex()} [{comps}]{(g.activeInHierarchy ? "" : " OFF")} x {a.x + 960:0}..{b.x + 960:0} y {a.y + 540:0}..{b.y + 540:0} {txt}");
		}
		return sw.ToString();
	}
	[Fact]
	public void EditorDumpTree()
	{
		var keys = Environment.GetEnvironmentVariable("ED_KEYS") ?? "";
		int frames = int.Parse(Environment.GetEnvironmentVariable("ED_FRAMES") ?? "60");
		var run = new GameRun().Boot("MapEditor", File.Exists(keys) ? File.ReadAllText(keys) : keys, frames);
		File.WriteAllText("/tmp/edscratch/dump.txt", Dump());
		File.WriteAllText("/tmp/edscratch/log.txt", run.Log);
	}
}
