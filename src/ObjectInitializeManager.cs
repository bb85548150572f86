/*
 * Gathers every live scene component that implements IInitializableObject and passes this manager
 * to each through InitializeParam. It then wraps every InitializeProcess coroutine and advances
 * them side by side, once per frame, until all of them report done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands every IInitializableObject in the scene the field's managers, then steps their
/// InitializeProcess until all are done.
/// </summary>
public class ObjectInitializeManager : MainGameChildProcessBase
{
	public FieldProcess FieldProcess { get; private set; }
	public PhysicsObjectManager PhysicsObjectManager { get; private set; }
	public FieldObjectManager FieldObjectManager { get; private set; }
	public CharacterManager CharacterManager { get; private set; }
	public StageMapManager StageMapManager { get; private set; }

	public ObjectInitializeManager(string processName, FieldProcess field, PhysicsObjectManager physicsObjectManager,
		MainGameProcess mainProcess, FieldObjectManager fieldObjectManager, CharacterManager characterManager)
		: base(processName, field.Decoder)
	{
		FieldProcess = field;
		PhysicsObjectManager = physicsObjectManager;
		FieldObjectManager = fieldObjectManager;
		CharacterManager = characterManager;
		StageMapManager = mainProcess.StageMapManager;
	}

	public override System.Type[] GetCollectinoComponentType()
	{
		// Asking for MonoBehaviour makes the decoder collect every script, which is then filtered
		// by interface.
		return new System.Type[] { typeof(MonoBehaviour) };
	}

	protected override IEnumerator InitializeProcess()
	{
		var objects = new List<IInitializableObject>();
		foreach (var component in SceneObjectDecoder.GetCollectObjectList()[typeof(MonoBehaviour)])
		{
			var obj = component as IInitializableObject;
			// The second test uses Unity's object truth check, which drops components that are
			// already destroyed.
			if (obj != null && component)
			{
				objects.Add(obj);
			}
		}

		foreach (var obj in objects)
		{
			obj.InitializeParam(this);
		}
		// The coroutines are created only after every object has its params, so no process starts
		// before all InitializeParam calls have finished.
		foreach (var obj in objects)
		{
			obj.SequenceUpdater = new IEnumerator[] { obj.InitializeProcess() };
		}

		bool isEnd = false;
		while (!isEnd)
		{
			isEnd = true;
			foreach (var obj in objects)
			{
				if (!obj.IsEndInitialize)
				{
					// Each pass advances every unfinished object by one step, so an object whose
					// process yields twice finishes on the third pass. The loop yields a frame
					// only between passes, never after the last one.
					obj.IsEndInitialize = !obj.SequenceUpdater[0].MoveNext();
					isEnd &= obj.IsEndInitialize;
				}
			}
			if (!isEnd)
			{
				yield return null;
			}
		}
	}
}
