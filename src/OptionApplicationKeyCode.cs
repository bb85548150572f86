/*
 * Fills keyCodeList with one OptionConfigKey per KeyCode value from None up to, but not including,
 * Mouse0, so mouse and joystick button codes never appear.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class OptionApplication
{
    /// <summary>
    /// キーボードで割り当てられるキーの一覧（表示名つき）、未割り当ての None も含む
    /// </summary>
    void SetupKeyCodeList()
    {
        keyCodeList = new List<OptionConfigKey>();
        foreach (KeyCode keyCode in System.Enum.GetValues(typeof(KeyCode)))
        {
            if (keyCode >= KeyCode.None && keyCode < KeyCode.Mouse0)
            {
                keyCodeList.Add(new OptionConfigKey(keyCode));
            }
        }
    }
}
