/*
 * Builds a UI canvas from a Resources prefab and indexes its parts by name. InitializeCanvas
 * drives the steps. It loads the prefab asynchronously and instantiates it inactive, then walks
 * the hierarchy to fill Buttons and TextLabels. It sets each label's text from Message.Get and
 * only then activates the object. Dispose destroys the instantiated object.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using MoonSharp.Interpreter.Loaders;
using UnityEngine.UI;

public class CanvasManager : IDisposable
{

    private string canvasResPath;

    public CanvasManager(string canvasResPath)
    {
        this.canvasResPath = canvasResPath;
    }

    public GameObject gameObject { get;private set; }

    private Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    public Dictionary<string, Button> Buttons
    {
        get { return this.buttons; }
        set { this.buttons = value; }
    }

    private Dictionary<string, TextLabel> textLabels = new Dictionary<string, TextLabel>();
    public Dictionary<string, TextLabel> TextLabels
    {
        get { return this.textLabels; }
        set { this.textLabels = value; }
    }

    public IEnumerator InitializeCanvas()
    {
        var updater = new EnumerateUpdate(Initialize());

        while (updater.MoveNext())
        {
            yield return null;
        }
    }

    private IEnumerator Initialize()
    {
        yield return new EnumerateUpdate(CreateCanvas());
        yield return new EnumerateUpdate(CollectUIParts());
        
        gameObject.SetActive(true);
    }

    private IEnumerator CreateCanvas()
    {
        // On a second InitializeCanvas the existing object is reused and only a log line is
        // written.
        if (gameObject == null)
        {
            var request = Resources.LoadAsync(this.canvasResPath, typeof(GameObject));
            yield return new WaitCondition(() => request.isDone);
            gameObject = GameObject.Instantiate(request.asset) as GameObject;
            // Kept inactive until Initialize has collected the parts and set the texts.
            gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("Load from scene:" + this.canvasResPath);
        }
    }

    private IEnumerator CollectUIParts()
    {
        Collect(gameObject.transform);
        yield return null;

        UpdateText();
    }

    private void Collect(Transform transform)
    {
        // Depth-first: descendants are registered before their parent, and the root passed in
        // first is never registered itself.
        foreach (Transform child in transform)
        {
            Collect(child);

            CollectComponents(child, Buttons);
            CollectComponents(child, TextLabels, (c) =>
                {
                    // With IsUserParentName set, a label object named "Label" under "Title" is
                    // stored under the key "Title".
                    return c.IsUserParentName ? c.transform.parent.name : c.name;
                });
        }
    }

    private void CollectComponents<Type>(Transform child, Dictionary<string, Type> dictionary, Func<Type, string> CreateName = null) where Type : UnityEngine.Component
    {
        var components = child.GetComponents<Type>();
        var transform = child.transform;

        foreach (var component in components)
        {
            var name = transform.name;
            if (CreateName != null)
            {
                name = CreateName(component);
            }
            // Duplicate names overwrite, so the component visited last wins; since children come
            // before their parents, a parent replaces a same-named descendant.
            dictionary[name] = component;
        }
    }

    void UpdateText()
    {
        foreach (var kv in this.textLabels)
        {
            kv.Value.Text = (kv.Value).GetComponent<Text>();
            // The Text reference is cached even when Label is empty; only non-empty labels get
            // their text replaced.
            if (kv.Value.Label != string.Empty)
            {
                kv.Value.Text.text = Message.Get(kv.Value.Label, SystemLanguage.Unknown);
            }
        }
    }

    public void Dispose()
    {
        GameObject.Destroy(gameObject);
    }
}
