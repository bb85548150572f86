/*
 * Scans KeyCode values in enum order and returns the first keyboard key, above None and below
 * Mouse0, that went down this frame.
 */
using UnityEngine;

public partial class OptionConfigManager
{
    /// <summary>
    /// このフレームで押されたキーボードのキー、無ければ KeyCode.None
    /// </summary>
    KeyCode GetKeyboardTrigger()
    {
        foreach (KeyCode keyCode in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (keyCode > KeyCode.None && keyCode < KeyCode.Mouse0 && Input.GetKeyDown(keyCode))
            {
                return keyCode;
            }
        }
        return KeyCode.None;
    }
}
