/*
 * Tracks which button in a row of order tabs is selected. AttachRoot collects each
 * GUISelectableButton among the root's direct children in child order and selects index 0; it must
 * run first, because orderButton stays null until then. The selected setter sets isSelected on the
 * matching button only. OnInputDir steps left or right, clamped at both ends, and reports whether
 * the cursor moved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubscribeMapOrderManager
{
    private Transform rootTransform;

    private int current
    {
        get;
        set;
    }

    public int cursorMax
    {
        // Is -1 when no child carried a button.
        get { return orderButton.Length - 1; }
    }

    public int selected
    {
        get { return current; }
        set
        {
            // An out-of-range value clears every button's flag but is still stored in current.
            for (int i = 0; i < orderButton.Length; i++)
            {
                orderButton[i].isSelected = (i == value);
            }
            current = value;
        }
    }

    private GUISelectableButton[] orderButton;

    public SubscribeMapOrderManager()
    { 
        //none
    }

    public void AttachRoot(GameObject root)
    {
        rootTransform = root.transform;

        var buttonList = new List<GUISelectableButton>();
        for (int i = 0; i < rootTransform.childCount; i++)
        {
            Transform child = rootTransform.GetChild(i);
            GUISelectableButton button = child.gameObject.GetComponent<GUISelectableButton>();

            if (button == null) { continue; }
            buttonList.Add(button);
        }
        orderButton = buttonList.ToArray();
        selected = 0;
    }

    public void SetCursor(int index)
    {
        selected = index;
    }

    public void SetNextCursor()
    {
        SetCursor(Math.Min(current + 1, cursorMax));
    }

    public void SetPrevCursor()
    {
        SetCursor(Math.Max(current - 1, 0));
    }

    /// <summary>
    /// Returns false at either end and for up or down, so the input module plays no move sound.
    /// </summary>
    public bool OnInputDir(InputDir inputDir)
    {
        if (inputDir == InputDir.Left)
        {
            if (current == 0) { return false; }
            SetPrevCursor();
            return true;
        }
        else if(inputDir == InputDir.Right)
        {
            if (current == cursorMax) { return false; }
            SetNextCursor();
            return true;
        }
        else
        { 
            return false;
        }
    }
}
