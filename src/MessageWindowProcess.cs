/*
 * Owns the message window canvas. Initialize instantiates the MsgWinCanvas prefab and adds a
 * MessageWindow to each of its three windows, keyed by WinType, giving all of them one shared
 * Input. Update steps every window each frame, and Finish destroys the canvas. Callers get a
 * window by its type or as the one marked IsCurrent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageWindowProcess : EnumlateProcessBase
{
	private GameObject canvas;
    private Input input = new Input("MessageInput");
    
    public enum WinType {
        Talk,
        System,
        Tutorial,
    }
    private Dictionary<WinType, MessageWindow> messageWindowList = new Dictionary<WinType, MessageWindow>();

    public MessageWindowProcess(string processName) : base(processName) {
        // The Input is added as a child in the constructor, so it is in the tree before Initialize
        // runs.
        AddChildProcess( this.input );
    }

    protected override IEnumerator Initialize() {
        var res = Resources.Load("Prefabs/Application/UI/MsgWinCanvas");
        canvas = Object.Instantiate(res) as GameObject;
        // The three windows are looked up under the first child of the canvas; a missing name
        // throws when .gameObject is read.
        GameObject msgWinRoot = canvas.transform.GetChild(0).gameObject;
        
        messageWindowList[WinType.Talk] = msgWinRoot.transform.FindChild("MsgWin_00").gameObject.AddComponent<MessageWindow>();
        messageWindowList[WinType.System] = msgWinRoot.transform.FindChild("MsgWin_01").gameObject.AddComponent<MessageWindow>();
        messageWindowList[WinType.Tutorial] = msgWinRoot.transform.FindChild("MsgWin_02").gameObject.AddComponent<MessageWindow>();

        foreach(var type in messageWindowList.Keys) {
            messageWindowList[type].Setup(input, type);
        }
        yield return null;
    }

    protected override IEnumerator Update() {
        while(true) {
            foreach(var type in messageWindowList.Keys) {
                messageWindowList[type].UpdateMessage();
            }
            yield return null;
        }
    }

    protected override IEnumerator Finish() {
        Object.Destroy(canvas);
        yield return null;
    }

    public MessageWindow GetMessageWindow(WinType winType) {
        return messageWindowList[winType];
    }
    
    /// <summary>
    /// Returns the first window flagged IsCurrent, in dictionary enumeration order, or null if none
    /// is flagged.
    /// </summary>
    public MessageWindow GetMessageWindow() {
        foreach(var winType in messageWindowList.Keys) {
            if(messageWindowList[winType].IsCurrent == true)
            {
                return messageWindowList[winType];
            }
        }
        return null;
    }    
    
    /// <summary>
    /// Hides the windows by disabling the Canvas component; Update still steps them while they are
    /// hidden.
    /// </summary>
    public void SetVisible(bool isVisible) {
        canvas.GetComponent<Canvas>().enabled= isVisible;
    }
}
