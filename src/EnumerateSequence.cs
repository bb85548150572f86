/*
 * Steps one coroutine per Update. SetNextUpdater starts a coroutine at once when none is set;
 * otherwise it queues a replacement, overwriting any earlier one, that is swapped in at the next
 * Update.
 */
using UnityEngine;
using System.Collections;

public class EnumerateSequence {
    private EnumerateUpdate NextUpdater {
        get; set;
    }

    private EnumerateUpdate updater;

    public void Update() {
        if(NextUpdater != null) {
            updater = NextUpdater;
            NextUpdater = null;
        }
        if(updater != null) {
            updater.MoveNext();
        }
    }

    public void SetNextUpdater(IEnumerator next) {
        if(updater == null)
            updater = new EnumerateUpdate(next);
        else
            NextUpdater = new EnumerateUpdate(next);
    }
}
