/*
 * Holds the select screen's scene references; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class garterexGame_SelectView : MonoBehaviour
{
    public Transform[] Sockets;
    public Transform P1Select;
    public Transform P2Select;
    public Transform Ground;
}
