/*
 * Save-slot button that remembers its zero-based slot. It labels itself with the data name plus
 * the slot number when that slot's save exists, and with the new-game text otherwise.
 */
using UnityEngine;

internal class SaveButton : CancelButtonBase
{
    public int saveIndex { get; private set; }

    internal void Setup(int saveIndex)
    {
        this.saveIndex = saveIndex;
        UpdateButtonText();
    }

    internal void UpdateButtonText()
    {
        if (SaveData.SaveGameDataExists(saveIndex))
        {
            buttonText.text = Message.Get("SV_DATA_NAME", SystemLanguage.Unknown) + " " + saveIndex.ToString();
        }
        else
        {
            buttonText.text = Message.Get("SV_NEW_GAME", SystemLanguage.Unknown);
        }
    }
}
