/*
 * Relays 2D trigger and collision enter and exit callbacks to four UnityEvents, firing them only
 * for contacts whose object name equals colliderTarget's name. The events are serialized for
 * wiring in the inspector and exposed read-only so code can add listeners. Each matching contact
 * also replaces colliderTarget with the collider actually touched.
 */
using UnityEngine;

public class ColliderEvent : MonoBehaviour {

    /// <summary>
    /// Must be assigned before the first contact, because every callback reads its name.
    /// </summary>
    public Collider2D colliderTarget;
    [SerializeField]
    protected UnityEngine.Events.UnityEvent _onTriggerEnter = new UnityEngine.Events.UnityEvent();
    [SerializeField]
    protected UnityEngine.Events.UnityEvent _onTriggerExit = new UnityEngine.Events.UnityEvent();
    [SerializeField]
    protected UnityEngine.Events.UnityEvent _onColliderEnter = new UnityEngine.Events.UnityEvent();
    [SerializeField]
    protected UnityEngine.Events.UnityEvent _onColliderExit = new UnityEngine.Events.UnityEvent(); 

    public UnityEngine.Events.UnityEvent onTriggerEnter
    {
        get { 
            return _onTriggerEnter;
        }
    }

    public UnityEngine.Events.UnityEvent onTriggerExit
    {
        get
        {
            return _onTriggerExit;
        }
    }

    public UnityEngine.Events.UnityEvent onColliderEnter
    {
        get
        {
            return _onColliderEnter;
        }
    }

    public UnityEngine.Events.UnityEvent onColliderExit
    {
        get
        {
            return _onColliderExit;
        }
    }
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        Debug.Log("coll: " + coll);
        // Comparison is by name, not by reference, so any collider sharing the name matches;
        // storing the touched collider afterwards makes later events compare against that object.
        if(colliderTarget.name == coll.collider.name)
        {
            colliderTarget = coll.collider;
            _onColliderEnter.Invoke();
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        Debug.Log("coll: " + coll);
        if (colliderTarget.name == coll.collider.name)
        {
            colliderTarget = coll.collider;
            _onColliderExit.Invoke();
        }
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Enter: " + other.name);
        if (colliderTarget.name == other.name)
        {
            colliderTarget = other;
            _onTriggerEnter.Invoke();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Debug.Log("Exit: " + other.name);
        if (colliderTarget.name == other.name)
        {
            colliderTarget = other;
            _onTriggerExit.Invoke();
        }
    }
}
