/*
 * Process that swaps the playing field. It asks the current field to finalize and waits for it.
 * Unless the scene's objects are reused, it destroys everything not tagged as a process root and
 * loads the next level additively. It then adds a new field process in a paused state, waits until
 * its sub-processes are initialized, loads the stage map for the current area and unpauses.
 */
using UnityEngine;
using System.Collections;

public class MapChangeProcess : ProcessBase
{
    private FieldProcess fieldmap;
    public FieldProcess Fieldmap {get { return this.fieldmap; } private set { this.fieldmap = value; }}
    private StageMapManager stageMap;
    private MainGameProcess mainProcess;

    private bool isUseSceneObject = false;
    string nextLevelName = string.Empty;

    internal MapChangeProcess(string name, MainGameProcess mainProcess, FieldProcess field, bool isUseSceneObject,string nextLevelName="")
        : base(name)
    {
        this.nextLevelName = nextLevelName;
        // An empty name means reloading the currently loaded level.
        if (nextLevelName == string.Empty)
        {
            this.nextLevelName = Application.loadedLevelName;
        }
        
        fieldmap = field;
        stageMap = mainProcess.StageMapManager;
        this.mainProcess = mainProcess;
        this.isUseSceneObject = isUseSceneObject;
    }

    protected override IEnumerator InitializeProcess()
    {
        if (Fieldmap != null)
        {
            Fieldmap.SetFinalizeRequest();
            while (!Fieldmap.IsFinish)
            {
                yield return null;
            }
        }
        if (!this.isUseSceneObject)
        {
            RemoveAllObject();
            // Unity defers Destroy until the end of the frame, so this yield lets the old objects
            // go before the load starts.
            yield return null;
            AsyncOperation ao = Application.LoadLevelAdditiveAsync(this.nextLevelName);

            while (!ao.isDone)
            {
                yield return null;
            }
        }

        Fieldmap = mainProcess.AddFieldProcess();
        Fieldmap.SetPause(true);

        while (Fieldmap.CheckHaveUnInitializedProcess())
        {
            yield return null;
        }

        this.stageMap.LoadStageMap(Fieldmap.GetCurrentAreaInfo());
        Fieldmap.SetPause(false);
    }

    public static void RemoveAllObject()
    {
        GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();
        foreach (GameObject gameObject in objects)
        {
            // Each object is checked by its own tag, so a differently tagged child under a root
            // object is destroyed too.
            if (gameObject.tag != ProcessRootObject.Tag)
            {
                GameObject.Destroy(gameObject);
            }
        }
    }
}
