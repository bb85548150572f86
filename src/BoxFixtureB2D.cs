/*
 * Box-shaped fixture settings: a serialized size and an angle. SetDrawAreaBox scales and positions
 * a child named AreaBox to match Size and the Center offset so that the area is visible.
 */
using UnityEngine;

public class BoxFixtureB2D : FixtureB2D
{
    [SerializeField]
    private Vector2 size = new Vector2(1, 1);

    private float angle = 0;

    public float Angle
    {
        get { return angle; }
        set { angle = value; }
    }

    public Vector2 Size
    {
        get { return size; }
        set { size = value; }
    }

    public virtual void SetDrawAreaBox()
    {
        // Nothing happens when there are no children or no child is named AreaBox.
        if (transform.childCount > 0)
        {
            Transform child = transform.FindChild("AreaBox");
            if (child)
            {
                GameObject go = child.gameObject;
                go.transform.localScale = new Vector3(Size.x, Size.y, 1);
                go.transform.localPosition = new Vector3(Center.x, Center.y, 0);
            }
        }
    }
}
