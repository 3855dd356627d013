using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inventory: an object per item of the profile, named by the item's id. A clicked item is
/// held until it is applied.
/// </summary>
public class InventoryPanel : GenericPanel<InventoryPanel>
{
    const float CELL_WIDTH = 120f;

    public static string heldItem;

    void Start()
    {
        Refresh();
    }

    /// <summary>
    /// Lays the panel out again after the inventory changed.
    /// </summary>
    public static void Refresh()
    {
        if (s_instance == null)
        {
            return;
        }
        Transform panel = s_instance.transform;
        while (panel.childCount > 0)
        {
            Destroy(panel.GetChild(0).gameObject);
        }
        List<string> items = Profiles.current.inventory;
        if (!items.Contains(heldItem))
        {
            heldItem = null;
        }
        for (int i = 0; i < items.Count; i++)
        {
            string id = items[i];
            GameObject item = new GameObject(id);
            item.transform.parent = panel;
            item.transform.localPosition = new Vector3(i * CELL_WIDTH, 0, 0);
            item.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            item.AddComponent<Button>().onMouseClick += responder => { heldItem = id; };
        }
    }
}
