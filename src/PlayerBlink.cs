/*
 * Flashes the player's mesh during invincibility by toggling the renderer on each tick of
 * blinkTime, and hides the mesh outright while vanished. Vanish overrides blinking, because
 * SetColor only enables the renderer when not vanished.
 */
using UnityEngine;

public class PlayerBlink
{

    const int blinkWaitFrame = 2;

    MeshRenderer renderer;

    bool isBlink;



    bool isHigh;

    Frame blinkTime = new Frame(blinkWaitFrame);

    public PlayerBlink(MeshRenderer renderer)
    {
        this.renderer = renderer;
    }

    /// <summary>
    /// Turning blinking off calls SetColor(true), which shows the mesh unless it is vanished.
    /// </summary>
    public void SetBlink(bool isBlink)
    {
        this.isBlink = isBlink;
        SetColor(!isBlink);
    }

    public void Update()
    {
        if (!isBlink)
        {
            return;
        }

        blinkTime.Times(blinkWaitFrame, () =>
       {
           //反転
           isHigh = !isHigh;

           if (isHigh)
           {
               SetColor(isHigh);
           }
           else
           {
               SetColor(isHigh);
           }
       }
       );

    }

    bool isVanish = false;
    void SetColor(bool isHi)
    {
        renderer.enabled = isHi && !isVanish;
    }

    /// <summary>
    /// Sets visibility directly. Un-vanishing shows the mesh even mid-blink, until the next toggle.
    /// </summary>
    public void SetVanish(bool isVanish)
    {
        this.isVanish = isVanish;
        renderer.enabled = !isVanish;
    }

}
