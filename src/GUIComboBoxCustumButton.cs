/// <summary>
/// Custom button of a combo box entry.
/// </summary>
public class GUIComboBoxCustumButton : GUICustumButton
{
}
