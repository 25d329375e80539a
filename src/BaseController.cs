/*
 * Shared base for the touch controls: it fetches the HUD and touch input at Start and holds the
 * captured finger id, where -1 means none.
 */
using UnityEngine;
using fenladex.input;
public class BaseController : MonoBehaviour
{
    private Hud hud;
    protected TouchInput touchInput;
    protected int fingerId = -1;

    protected virtual void Start()
    {
        hud = Dependencies.Get<Hud>();
        touchInput = Dependencies.Get<TouchInput>();
    }

    public bool ControlsAllowed
    {
        get
        {
            return hud.ForkliftControlsAllowed;
        }
    }
    
    public void ClearInput()
    {
        fingerId = -1;
    }
}
