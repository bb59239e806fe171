/*
 * Puts the pawn's SortingGroup on the Pawn sorting layer at order 0 when it wakes.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class a3PawnSortingGroup : MonoBehaviour
{

    private SortingGroup sortingGroup;
    
    private void Awake()
    {
        this.sortingGroup = this.GetComponent<SortingGroup>();
        this.sortingGroup.sortingLayerID = (int)SRSortingLayers.Pawn;
        this.sortingGroup.sortingOrder = 0;
    }

    private void Update()
    {
    }
}
