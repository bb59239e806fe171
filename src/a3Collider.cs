/*
 * Tags the required Collider2D with a blocking state (NoBlock, Stand, Down) that other code reads.
 * SetState also moves the object onto the pawn collider layer, whatever the state.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class a3Collider : MonoBehaviour
{
    public enum ColliderState
    {
        NoBlock,
        Stand, 
        Down
    }

    public Transform Root;

    ColliderState state;

    public ColliderState State
    {
        get { return state; }
    }

    public void SetState(ColliderState newState)
    {
        gameObject.layer = (int) SRLayers.PawnCollider;
        state = newState;
    }

    Collider2D col;

    public Collider2D Collider
    {
        get { return col; }
    }

    private void Awake()
    {
        // Cached here, so Collider is null until Awake runs.
        col = GetComponent<Collider2D>();
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
