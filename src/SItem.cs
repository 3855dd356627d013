using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of the net minigame: its sprite, the cell it lies in, and the pieces and webs it links to.
/// </summary>
public class SItem : MonoBehaviour
{
    public Sprite selfSprite;
    public SCell occupiedCell;
    public List<SItem> closeinItems = new List<SItem>();
    public List<Spring> closeinWebs = new List<Spring>();

    void Awake()
    {
        selfSprite = GetComponent<Sprite>();
    }
}
