/*
 * Tracks whether the pointer is over this object, and passes mouse-button presses and zoom to the
 * editor input module only while it is.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapEditorHandler : MonoBehaviour, IMapEditorHandler, IPointerEnterHandler, IPointerExitHandler
{
    private bool nowOnMouseCursor;

    public bool NowOnMouseCursor
    {
        get { return nowOnMouseCursor; }
    }

    public MapEditorHandler()
    {
    }

    public void OnMouseButtonDown(MapEditorInputModule module, int id)
    {
        if(nowOnMouseCursor)
        {
            module.SetMouseButton(id, true);
        }
    }

    /// <summary>
    /// Release is not gated on hover, so a press that began here is still cleared after the pointer
    /// leaves.
    /// </summary>
    public void OnMouseButtonUp(MapEditorInputModule module, int id)
    {
        module.SetMouseButton(id, false);
    }

    public void OnZoom(MapEditorInputModule module, bool zoomIn)
    {
        if(nowOnMouseCursor)
        {
            module.EditorZoom(zoomIn);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        nowOnMouseCursor = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        nowOnMouseCursor = false;
    }
}
