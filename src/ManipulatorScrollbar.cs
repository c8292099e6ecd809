using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Crane control: pressed while held, reversed when revers is set, back to the middle on release.
/// </summary>
public class ManipulatorScrollbar : Scrollbar, IPointerDownHandler, IPointerUpHandler
{
    public bool pressed;
    public bool revers;

    public new float value
    {
        get { return revers ? 1f - base.value : base.value; }
        set { base.value = value; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
        base.value = 0.5f;
    }

    public GameObject SelfGO()
    {
        return gameObject;
    }
}
