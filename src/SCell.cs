using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place of the net minigame: its zone, the piece it holds, and the cells it links to.
/// </summary>
public class SCell : MonoBehaviour
{
    public ActiveZone selfZone;
    public SItem currentItem;
    public List<SCell> closeinCells = new List<SCell>();

    void Awake()
    {
        selfZone = GetComponent<ActiveZone>();
    }
}
