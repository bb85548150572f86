/*
 * Drives one message window on screen. It splits a labelled message into lines and lays them out
 * over the window's text rows. Each row is revealed with a typeface animation, the window waits
 * for OK between pages, and rows scroll up after lines marked to continue. Setup must run first:
 * it finds the child objects, counts the rows, prepares the animators and fills the state table.
 * After that, SetMessage loads text, Open starts the opening animation, and UpdateMessage, called
 * every frame, runs the handler for the current Sequence and steps both animators. isEndMsg turns
 * true after OK on the last page, and Close returns the window to Wait.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

public class MessageWindow : MonoBehaviour
{
    /// <summary>
    /// Maps the names SetFace accepts to Resources paths; some names share one path, as PLAYER and
    /// PLAYER_NORMAL do.
    /// </summary>
    private Dictionary<string, string> faceData = new Dictionary<string, string>{
        { "PLAYER", "UI/MessageWindow/Face_Player_00" },
        { "DR", "UI/MessageWindow/Face_Dr_00" },
        { "QUE", "UI/MessageWindow/Face_Que_00" },
        { "PLAYER_NORMAL", "UI/MessageWindow/Face_Player_00" },
        { "PLAYER_ANGRY", "UI/MessageWindow/Face_Player_01" },
        { "PLAYER_HURT", "UI/MessageWindow/Face_Player_02" },
        { "PLAYER_SMILE", "UI/MessageWindow/Face_Player_03" },
        { "PLAYER_DOUBT", "UI/MessageWindow/Face_Player_04" },
        { "PLAYER_SURPRISE", "UI/MessageWindow/Face_Player_05" },
        { "PLAYER_THINK", "UI/MessageWindow/Face_Player_06" },
        { "DR_NORMAL", "UI/MessageWindow/Face_Dr_00" },
        { "DR_SMILE", "UI/MessageWindow/Face_Dr_01" },
        { "DR_DOUBT", "UI/MessageWindow/Face_Dr_02" },
        { "DR_THINK", "UI/MessageWindow/Face_Dr_03" },
        { "BOSS01_NORMAL", "UI/MessageWindow/Face_Boss01_00" },
        { "BOSS01_ANGRY", "UI/MessageWindow/Face_Boss01_01" },
        { "BOSS01_HURT", "UI/MessageWindow/Face_Boss01_02" },
        { "BOSS01_SMILE", "UI/MessageWindow/Face_Boss01_03" },
        { "BOSS01_THINK", "UI/MessageWindow/Face_Boss01_04" },
        { "BOSS01_UNKNOWN", "UI/MessageWindow/Face_Boss01_05" },
        { "ENEMY_03", "UI/MessageWindow/Face_Enemy_03" },
        { "ENEMY_05", "UI/MessageWindow/Face_Enemy_05" },
    };
    /// <summary>
    /// SetFaceImage fills this with one sprite per faceData key; a name that is not present makes
    /// SetFace throw KeyNotFoundException.
    /// </summary>
    private Dictionary<string, Sprite> FaceImageSprite = new Dictionary<string, Sprite>();

    /// <summary>
    /// Set by Open and cleared once the close animation ends;
    /// MessageWindowProcess.GetMessageWindow() looks for it.
    /// </summary>
    public bool IsCurrent = false;



    /// <summary>
    /// One parsed line: text with the markers removed, isMoveLine from "$", isPageEnd from "#", and
    /// linePos, the row it is counted on.
    /// </summary>
    protected class MessageLineData {
        public string text;
        public bool isMoveLine;
        public int linePos;
        public bool isPageEnd;

        public MessageLineData(string text, bool isMoveLine, int linePos, bool isPageEnd) {
            this.text = text;
            this.isMoveLine = isMoveLine;
            this.linePos = linePos;
            this.isPageEnd = isPageEnd;
        }
    }
    
    /// <summary>
    /// WaitSwap maps to the same empty handler as Wait; it idles until the scroll tween's
    /// completion callback moves on to UpdateMessage.
    /// </summary>
    private enum Sequence{
        Wait,
        OpenWindow,
        WaitInput,
        SwapLine,
        WaitSwap,
        WaitKeyImput,
        UpdateMessage,
        LastKeyInput,
        CloseWait
    }
    public struct TextObject {
        public Text text;
        public TypefaceAnimator typefaceAnimator;
    }

    /// <summary>
    /// InitializeTextObject looks for at most maxLineNum + 1 = 4 text children, Text00 to Text03.
    /// </summary>
    private static readonly int maxLineNum = 3;
    
    private bool _IsOpen = false;
    public bool IsOpen {
        private set {
            _IsOpen = value;
        }
        get {
            return _IsOpen;
        }
    }
    
    private MessageWindowProcess.WinType winType;
    public MessageWindowProcess.WinType WinType {
        get {return winType;}
        set {winType = value;}
    }
    
    /// <summary>
    /// After Setup, one less than the number of text children found; for example, 4 children give 3
    /// for textLineNum.
    /// </summary>
    protected int textLineNum;
    protected int messageLinePos;
    protected List<MessageLineData> messageList = new List<MessageLineData>();
    protected Queue<TextObject> textList = new Queue<TextObject>();
    protected GameObject keyInputMark;
    private AnimatorObject keyInputMarkAnimator;
    /// <summary>
    /// Height of one row, taken from the first text object; GetLinePosY spaces the rows by this
    /// amount.
    /// </summary>
    protected float lineHeight;
    
    /// <summary>
    /// The row from which SetNextMessage writes next: 0 for a new page and 1 after a scroll.
    /// </summary>
    protected int nextUpdateLineIndex;
    /// <summary>
    /// The row whose typeface animation SeqWaitInput is driving.
    /// </summary>
    protected int currentAnimeLine;
    protected AnimatorObject animator;
    
    protected Input input;
    protected Image FaceImage;

    public void Setup(Input input, MessageWindowProcess.WinType winType) {
        this.input = input;
        
        // InitializeInputMark must come before InitializeAnimator, which uses
        // keyInputMarkAnimator, and the text objects must exist before Peek reads the first one's
        // height.
        InitializeInputMark();
        InitializeTextObject();
        
        lineHeight = (textList.Peek().text.transform as RectTransform).sizeDelta.y;
        textLineNum--;
        
        InitializeAnimator();
        // Plays the out animation at normalized time 1.0, so the window starts in its closed pose.
        animator.Play("MsgWinOut", 0, 1.0f);
        SetupSeq();
        
        SetFaceImage();
        
        WinType = winType;
    }

    /// <summary>
    /// If FaceBase/Face is missing, FaceImage stays null and SetFace does nothing, but the sprites
    /// are still loaded.
    /// </summary>
    private void SetFaceImage() {
        Transform FaceObj = transform.FindChild("FaceBase/Face");

        if (FaceObj != null)
        {
            FaceImage = FaceObj.GetComponent<Image>();
        }

        foreach(string key in faceData.Keys) {
            FaceImageSprite[key] = Resources.Load<Sprite>(faceData[key]);
        }
    }

    /// <summary>
    /// Every Sequence value gets a handler in SetupSeq, so the lookup in UpdateMessage always finds
    /// an entry.
    /// </summary>
    private Dictionary<Sequence, Action> UpdateSeq = new Dictionary<Sequence, Action>();
    private void SetupSeq() {
        UpdateSeq[Sequence.Wait] = SeqWait;
        UpdateSeq[Sequence.OpenWindow] = SeqOpenWindow;
        UpdateSeq[Sequence.WaitInput] = SeqWaitInput;
        UpdateSeq[Sequence.WaitKeyImput] = SeqWaitKeyInput;
        UpdateSeq[Sequence.UpdateMessage] = SeqUpdateMessage;
        UpdateSeq[Sequence.LastKeyInput] = SeqLastKeyInput;
        UpdateSeq[Sequence.CloseWait] = SeqCloseWindow;
        UpdateSeq[Sequence.SwapLine] = SeqLineSwap;
        UpdateSeq[Sequence.WaitSwap] = SeqWait;
        CurrentSeq = Sequence.Wait;
    }

    /// <summary>
    /// Writes straight into the first textLineNum rows without touching messageList; rows past the
    /// array's end are cleared and extra strings are ignored.
    /// </summary>
    public void SetText(string[] text) {
        for(int i = 0; i < textLineNum; i++) {
            if(i < text.Length) {
                textList.ToArray()[i].text.text = text[i];
            }
            else {
                textList.ToArray()[i].text.text = string.Empty;
            }
        }
    }

    public void Open() {
        IsCurrent = true;
        // Acts only from Wait. If the window is already open, no in animation or sound plays, and
        // SeqOpenWindow moves on once the animator's current state has ended.
        if(CurrentSeq == Sequence.Wait) {
            CurrentSeq = Sequence.OpenWindow;
            
            if(IsOpen == false) {
                animator.Play("MsgWinIn", 0,0);
                if(winType == MessageWindowProcess.WinType.Talk) {
                    SoundManager.PosEvent(AK.EVENTS.PLAY_SE_TALKWINDOW_OPEN);
                }
                else {
                    SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SYSTEMWINDOW_OPEN);
                }
            }
            ResetTypefaceAnime();
        }
    }
    
    public void Close() {

        // The out animation and sound play only while IsOpen, but the state becomes CloseWait in
        // every case; SeqCloseWindow clears IsCurrent and IsOpen when the animation ends.
        if(IsOpen){
            animator.Play("MsgWinOut", 0,0);
            if(winType == MessageWindowProcess.WinType.Talk) {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_TALKWINDOW_CLOSE);
            }
            else {
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_SYSTEMWINDOW_CLOSE);
            }                        
        }
        CurrentSeq = Sequence.CloseWait;
    }
    private Sequence _CurrentSeq  = Sequence.Wait;
    private Sequence CurrentSeq  
    {
        get{return _CurrentSeq;}
        set{_CurrentSeq = value;}
    }

    public bool isEndMsg { get; private set; }
    /// <summary>
    /// True once messageLinePos has reached or passed the end of messageList, meaning no unread
    /// line is left.
    /// </summary>
    public bool isLastMessage { get {return messageList.Count <= messageLinePos;}}
    
    public void UpdateMessage() {
        // The state handler runs before the animators step, so a state change made here takes
        // effect within the same frame's update.
        UpdateSeq[CurrentSeq]();
        animator.UpdateAnimation();
        keyInputMarkAnimator.UpdateAnimation();
    }
    
    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled only when DEBUG_ON
    /// is defined; holding R1 and L1 together ends the message.
    /// </summary>
    [Conditional("DEBUG_ON")]
    private void DebugSkip() {
        if(input.GetButton(BUTTON.R1) && input.GetButton(BUTTON.L1)) {
            isEndMsg = true;
        }
    }

    private void SeqWait() {
    }

    private void SeqLineSwap() {
        // The state is switched before the tweens start, so the swap is started only once.
        CurrentSeq = Sequence.WaitSwap;
        StartLineSwap();
    }

    private void SeqCloseWindow() {
        if(animator.IsEndCurrentAnimatorState(0)) {
            IsCurrent = false;
            IsOpen = false;
            CurrentSeq = Sequence.Wait;
        }
    }

    private void SeqLastKeyInput() {
        if(input.GetButtonTrigger(BUTTON.OK)) {
            if(WinType != MessageWindowProcess.WinType.Tutorial){
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_TALK_BUTTON);
            }
            keyInputMark.SetActive(false);
            // OK on the last page sets isEndMsg and returns to Wait; the window stays open until
            // Close is called.
            isEndMsg = true;
            CurrentSeq = Sequence.Wait;
        }
    }

    private void SeqUpdateMessage() {
        // Fills rows from nextUpdateLineIndex onward and restarts the reveal, with the key mark
        // hidden.
        nextUpdateLineIndex = SetNextMessage(nextUpdateLineIndex);
        CurrentSeq = Sequence.WaitInput;
        keyInputMark.SetActive(false);
    }

    private void SeqWaitKeyInput() {
        if(input.GetButtonTrigger(BUTTON.OK)) {
            if(WinType != MessageWindowProcess.WinType.Tutorial){
                SoundManager.PosEvent(AK.EVENTS.PLAY_SE_TALK_BUTTON);
            }
            currentAnimeLine = 0;
            // Looks at the last line shown, messageLinePos - 1: if it is marked "$", the rows
            // scroll; otherwise the page is replaced from row 0 with the animations reset.
            if(0 < messageLinePos && messageList[messageLinePos-1].isMoveLine) {
                CurrentSeq = Sequence.SwapLine;
            }
            else {
                nextUpdateLineIndex = 0;
                ResetTypefaceAnime();
                CurrentSeq = Sequence.UpdateMessage;
            }
        }
    }

    private void ResetTypefaceAnime() {
        foreach(var obj in textList) {
            obj.typefaceAnimator.progress = 0;
            obj.typefaceAnimator.Stop();
        }
    }

    private void SeqWaitInput() {
        bool isEndTalk = false;
        // At most one row advances per frame: a row that is not playing is started, and one whose
        // progress has reached 1.0 hands over to the next row.
        if(!textList.ToArray()[currentAnimeLine].typefaceAnimator.isPlaying) {
            textList.ToArray()[currentAnimeLine].typefaceAnimator.Play();
        }
        else {
            var nowTalk = textList.ToArray()[currentAnimeLine].typefaceAnimator.progress;
            if(1.0f <= nowTalk) {
                currentAnimeLine++;
            }   
        }
            
        // After the last row, the window counts as open, the key mark appears, and the next OK
        // either turns the page or ends the message.
        if(textLineNum <= currentAnimeLine) {
            isEndTalk = true;
        }
        
        if(isEndTalk) {
            IsOpen = true;
            if(isLastMessage == false) {
                CurrentSeq = Sequence.WaitKeyImput;
            }
            else {
                CurrentSeq = Sequence.LastKeyInput;                
            }
            keyInputMark.SetActive(true);
        }
    }

    private void SeqOpenWindow() {
        // Waits for the opening animation's state to end before it reveals text from row 0.
        if(animator.IsEndCurrentAnimatorState(0)) {
            CurrentSeq = Sequence.WaitInput;
            currentAnimeLine = 0;
        }
    }

    private void StartLineSwap() {
        // Row 0 fades out over 0.1s while rows 1 and 2 move up to rows 0 and 1 over 0.2s.
        iTween.ValueTo(textList.ToArray()[0].text.gameObject, iTween.Hash(
            "from", 1.0f,
            "to", 0.0f,
            "time", 0.1f,
            "onupdate", (Action<object>)((object newVal)=>{
                var col = textList.ToArray()[0].text.color;
                col.a = (float)newVal;
                textList.ToArray()[0].text.color = col;
            })
        ));
        iTween.MoveTo(textList.ToArray()[1].text.gameObject, iTween.Hash(
            "y", GetLinePosY(0),
            "islocal", true, 
            "time", 0.2f
        ));
        iTween.MoveTo(textList.ToArray()[2].text.gameObject, iTween.Hash(
            "y", GetLinePosY(1),
            "islocal", true, 
            "time", 0.2f
        ));
        // Row 0 also rises a third of a line; when that move completes, the callback rebuilds the
        // rows for the next line.
        iTween.MoveTo(textList.ToArray()[0].text.gameObject, iTween.Hash(
            "y", GetLinePosY(0) + lineHeight/3f,
            "islocal", true, 
            "time", 0.2f,
            "oncomplete", (Action<object>)((object value) => {
                // Rotates the queue so the old head goes to the tail, puts it at row 2's height,
                // clears it and makes it opaque white again.
                var t = textList.Dequeue();
                var pos = t.text.transform.localPosition;
                pos.y = GetLinePosY(2);
                t.text.transform.localPosition = pos;
                textList.Enqueue(t);
                // Only the rows from index 1 onward are rewritten, and only the last row replays
                // its animation; Stop makes SeqWaitInput start it again.
                nextUpdateLineIndex = 1;
                textList.ToArray()[textList.Count-1].text.text = string.Empty;
                textList.ToArray()[textList.Count-1].text.color = Color.white;
                CurrentSeq = Sequence.UpdateMessage;
                currentAnimeLine = textLineNum - 1;
                textList.ToArray()[currentAnimeLine].typefaceAnimator.Stop();
            })
        ));
    }

    private void InitializeTextObject() {
        textLineNum = 0;
        while(textLineNum < (maxLineNum+1))
        {
            // The "00" format pads the index to two digits; the search stops at the first missing
            // child.
            var textObject = transform.FindChild("Text" + textLineNum.ToString("00"));
            if(textObject == null) break;
            
            var textObj = new TextObject();
            textObj.text = textObject.GetComponent<Text>();
            textObj.typefaceAnimator = textObject.GetComponent<TypefaceAnimator>();
            textList.Enqueue(textObj);
            textLineNum ++;
        }
    }

    private void InitializeInputMark() {
        // Needs a child named KeyMark; the mark stays hidden until a page has been fully revealed.
        keyInputMark = transform.FindChild("KeyMark").gameObject;
        keyInputMarkAnimator = keyInputMark.GetComponent<AnimatorObject>();
        keyInputMark.SetActive(false);
    }
    
    private void InitializeAnimator() {
        animator = this.GetComponent<AnimatorObject>();
        animator.Initialize(this.GetComponent<Animator>());
        keyInputMarkAnimator.Initialize(keyInputMarkAnimator.GetComponent<Animator>());
    }
    
    internal void SetMessage(string messageLabel) {
        // Reads the text for the label with SystemLanguage.Unknown, splits it on newlines and
        // rebuilds messageList from scratch, then writes the first page into rows starting at 0.
        var msg = Message.Get(messageLabel, SystemLanguage.Unknown);
        var messages = msg.Split('\n');
        messageList.Clear();
        messageLinePos = 0;
        int linePos = 0;   
        foreach(var e in messages) {
            AddMessageLine(e, ref linePos);
        }
        nextUpdateLineIndex = SetNextMessage(0);
        isEndMsg = false;
    }
    
    /// <summary>
    /// linePos is carried across calls and wraps at textLineNum. A line following a "$" line shares
    /// that line's row and is always a page end; a warning is logged if its "#" is missing.
    /// </summary>
    protected void AddMessageLine(string msg, ref int linePos) {
        bool reqMoveLine = 0 < messageList.Count && messageList[messageList.Count-1].isMoveLine;
        // A marker counts only after the first character, because IndexOf > 0 ignores a match at
        // index 0.
        bool isMoveLine = msg.IndexOf("$") > 0;
        bool isPageEnd = msg.IndexOf("#") > 0;
        
        var str = msg.Replace("#", string.Empty).Replace("$", string.Empty).Trim();
        var data = new MessageLineData(str, isMoveLine, linePos, isPageEnd);

        linePos++;
        
        if(reqMoveLine && data.isPageEnd == false) {
            Debug.LogWarning("msg error($->#):" + str);
            data.isPageEnd = true; 
        }
        
        if(reqMoveLine) {
            data.linePos = messageList[messageList.Count-1].linePos;
            data.isPageEnd = true;
            linePos = data.linePos + 1;
        }
        messageList.Add(data);

        // Wraps the row counter; a textLineNum of 0 would throw DivideByZeroException here.
        linePos = linePos % textLineNum;

        // A "#" line that does not end on the last row loses its own page-end flag, and blank
        // page-end lines pad out the page. For example, with 3 rows, a "#" line on row 0 leaves
        // linePos at 1, so 2 blanks are added and linePos returns to 0.
        if(isPageEnd && linePos != 0) {
            messageList[messageList.Count-1].isPageEnd = false;
            int rest = linePos % textLineNum;
            if(0 < rest) {
                for(int i = 0; i < (textLineNum - rest); i++) {
                    SetSpaceLine(linePos);
                    linePos = 0;
                }
            }
        }
    }
    
    private void SetSpaceLine(int linePos) {
        var data = new MessageLineData(string.Empty, false, linePos, true);
        messageList.Add(data);
    }
    
    private int SetNextMessage(int startIndex) {
        var updateIndex = startIndex;
        while(true) {
            if(textLineNum <= updateIndex) break;
            if(messageList.Count > messageLinePos) {
                textList.ToArray()[updateIndex].text.text = messageList[messageLinePos].text;
            }
            else {
                textList.ToArray()[updateIndex].text.text = string.Empty;
            }
            messageLinePos ++;
            
            updateIndex ++;
            if(messageLinePos >= messageList.Count) break;
        }
        return updateIndex;
    }
    
    private float GetLinePosY(int index) {
        // Row y positions are measured from lineHeight / 2 downward; with lineHeight 40, rows 0, 1
        // and 2 sit at 20, -20 and -60.
        var start = lineHeight / 2.0f;
        return start - (index * lineHeight);
    }
    public void SetFace(string faceName)
    {
        if(FaceImage != null)
        {
            FaceImage.sprite = FaceImageSprite[faceName];
        }
    }
}
