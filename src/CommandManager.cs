/*
 * Keeps an undo/redo history of EditCommand objects, each holding three optional callbacks. Invoke
 * runs a new command and clears the redo history. Undo and Redo move the command between the two
 * stacks, calling its Undo or Redo action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//編集コマンド呼び出し要
public class CommandManager {
    //==========================================
    //■ member
    //==========================================
    private Stack<EditCommand> undoStack;
    private Stack<EditCommand> redoStack;

    private int _maxStack = int.MaxValue;

    //==========================================
    //■ コンストラクタ
    //==========================================
    public CommandManager() {
        undoStack = new Stack<EditCommand>();
        redoStack = new Stack<EditCommand>();
    }

    /// <summary>
    /// maxStack=実行可能回数
    /// </summary>
    public CommandManager(int maxStack) : this() {
        _maxStack = maxStack;
    }

    //==========================================
    //■ public function
    //==========================================

    /// <summary>
    /// コマンド実行
    /// </summary>
    /// <param name="command"></param>
    public bool Invoke(EditCommand command) {
        // The cap counts only commands on the undo stack. With maxStack 2, a third Invoke returns
        // false without running until an Undo frees a slot.
        if(undoStack.Count >= _maxStack) return false;
        if(command.Invoke != null) command.Invoke();
        redoStack.Clear();
        undoStack.Push(command);
        return true;
    }

    /// <summary>
    /// アンドゥ
    /// </summary>
    public void Undo() {
        if(undoStack.Count == 0) return;
        EditCommand command = undoStack.Pop();
        if(command.Undo != null) command.Undo();
        redoStack.Push(command);
    }

    // リドゥ
    public void Redo() {
        if(redoStack.Count == 0) return;
        EditCommand command = redoStack.Pop();
        // Redo calls the separate Redo callback, not Invoke. A command without a Redo action moves
        // back to the undo stack with nothing reapplied.
        if(command.Redo != null) command.Redo();
        undoStack.Push(command);
    }

    public void Refresh() {
        undoStack.Clear();
        redoStack.Clear();
    }
}

public class EditCommand {
    public System.Action Invoke;
    public System.Action Undo;
    public System.Action Redo;
}
