/*
 * Steps a coroutine one MoveNext per call, running any EnumerateUpdate it yields as a nested step
 * before the parent continues.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// oはカレントの処理がすべて終了するまで次に行かない
/// </summary>
public class EnumerateUpdate {
    EnumerateUpdate child;

    public EnumerateUpdate(IEnumerator enumerator = null) {
        Setup(enumerator);
    }

    protected IEnumerator Updater {
        private get; set;
    }

    protected void Setup(IEnumerator enumerator) {
        Updater = enumerator;
    }

    bool HaveChild { get { return child != null; } }
    void ClearChild() { child = null; }

    public bool MoveNext() {
        if(HaveChild) {
            if(child.MoveNext() == false) ClearChild();
            return true;
        }

        var result = Updater.MoveNext();
        // Other yielded values are ignored. While a child runs, the parent reports true; the call
        // that finishes the child also returns true, and the parent resumes on the next call.
        if(result && Updater.Current != null) {
            child = Updater.Current as EnumerateUpdate;
        }
        return result;
    }
}
