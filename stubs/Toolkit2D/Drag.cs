// Stand-in for the 2D toolkit's drag components, UGUIDrag (UI) and SpriteDrag (world sprites),
// written from their callers: the object follows the pointer, reports hovering over colliders and
// reaching the drop targets that the scene set on it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Draggable : MonoBehaviour
{
    /// <summary>Put the object back where the drag began when it is released.</summary>
    public bool releaseAutoBack = true;
    [SerializeField] Transform _triggerPos;
    /// <summary>Colliders that count as a drop; on reaching one, dropMethod is sent to dropReceiver with this GameObject.</summary>
    public Collider2D[] dropTargets = new Collider2D[0];
    public GameObject dropReceiver;
    public string dropMethod;

    Vector3 _startPos, _grab;
    bool _hovering;
    Collider2D _reached;

    /// <summary>The point that is tested against colliders; the object itself when none is set.</summary>
    public Transform triggerPos { get { return _triggerPos != null ? _triggerPos : transform; } set { _triggerPos = value; } }
    public bool isDragging { get; private set; }

    public void BackPosition() { transform.position = _startPos; }

    protected bool Begin(Vector2 screen)
    {
        if (!isActiveAndEnabled) return false;
        isDragging = true;
        _reached = null;
        _startPos = transform.position;
        _grab = transform.position - World(screen);
        return true;
    }

    protected void Move(Vector2 screen)
    {
        if (!isDragging || !enabled) return;
        Vector3 w = World(screen) + _grab;
        transform.position = new Vector3(w.x, w.y, transform.position.z);
    }

    // Returns whether the drag was running.
    protected bool End(bool putBack)
    {
        if (!isDragging) return false;
        isDragging = false;
        if (_hovering)
        {
            _hovering = false;
            gameObject.SendMessage("OnHoverOut", null, SendMessageOptions.DontRequireReceiver);
        }
        if (putBack) BackPosition();
        return true;
    }

    static Vector3 World(Vector2 screen) { return Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)); }

    protected void Update()
    {
        if (!isDragging) return;
        Vector2 p = triggerPos.position;
        List<Collider2D> over = new List<Collider2D>();
        foreach (Collider2D c in Physics2D.OverlapPointAll(p))
            if (!c.transform.IsChildOf(transform)) over.Add(c);
        if (over.Count > 0)
        {
            _hovering = true;
            gameObject.SendMessage("OnHover", over.ToArray(), SendMessageOptions.DontRequireReceiver);
        }
        else if (_hovering)
        {
            _hovering = false;
            gameObject.SendMessage("OnHoverOut", null, SendMessageOptions.DontRequireReceiver);
        }
        if (!isDragging) return;
        Collider2D reached = null;
        foreach (Collider2D c in dropTargets)
            if (c != null && c.isActiveAndEnabled && c.OverlapPoint(p)) { reached = c; break; }
        if (reached != null && reached != _reached && dropReceiver != null) dropReceiver.SendMessage(dropMethod, gameObject);
        _reached = reached;
    }
}

public class UGUIDrag : Draggable, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event System.Action<UGUIDrag, PointerEventData> OnBeginDragAction;
    public event System.Action<UGUIDrag, PointerEventData> OnEndDragAction;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Begin(eventData.position) && OnBeginDragAction != null) OnBeginDragAction(this, eventData);
    }

    public void OnDrag(PointerEventData eventData) { Move(eventData.position); }

    /// <summary>Ends the drag; called with null to end it by hand.</summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (End(releaseAutoBack) && OnEndDragAction != null) OnEndDragAction(this, eventData);
    }
}

public class SpriteDrag : Draggable
{
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    void OnMouseDown()
    {
        if (Begin(Input.mousePosition) && OnBeginDragAction != null) OnBeginDragAction(this);
    }

    void OnMouseDrag() { Move(Input.mousePosition); }

    // A drag whose component was turned off meanwhile just stops.
    void OnMouseUp()
    {
        if (!enabled) { End(false); return; }
        if (End(releaseAutoBack) && OnEndDragAction != null) OnEndDragAction(this);
    }
}
