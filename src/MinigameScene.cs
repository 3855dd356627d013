using System;
using UnityEngine;
using vexillum;

/// <summary>
/// Base of a minigame level: its tasks, tips, postcards and diary pages, and the way back to the
/// location it was opened from. A task done before is remembered in the game state; on a later
/// visit its callback runs at once with complete set.
/// </summary>
public class MinigameScene : MonoBehaviourEx
{
    const float TIP_TIME = 3f;
    const float FLY_TIME = 1f;
    static readonly Vector3 DIARY_POS = new Vector3(60, 60, 0);

    public static MinigameScene current;

    [SerializeField] protected ActiveZone m_returnPortal;

    protected string m_returnLocationID;

    public bool readyToPlay;

    public virtual void Awake()
    {
        current = this;
        m_returnPortal.onMouseClick += responder => App.LoadLevel(m_returnLocationID);
    }

    public virtual void Start()
    {
        readyToPlay = true;
    }

    /// <summary>
    /// A click on the zone shows the localized tip, unless an inventory item is held to apply.
    /// </summary>
    protected void ShowTipOnClick(ActiveZone zone, string tipId)
    {
        zone.onMouseClick += responder =>
        {
            if (InventoryPanel.heldItem == null)
            {
                MessageDialog.DoShow("message_dialog", Localization.GetString(tipId), null, TIP_TIME);
            }
        };
    }

    protected void AddTriggerTask(ActiveZone zone, Action<Task> callback, Cursor.Type cursor)
    {
        zone.cursor = cursor;
        AddTask(zone.name, zone, () => true, callback);
    }

    /// <summary>
    /// A click on the zone takes the object out of the scene and the tool into the inventory.
    /// </summary>
    protected void AddFindToolTask(string toolId, GameObject obj, ActiveZone zone, Action<Task> callback)
    {
        AddTask(toolId, zone, () =>
        {
            Profiles.current.inventory.Add(toolId);
            InventoryPanel.Refresh();
            return true;
        }, task =>
        {
            Destroy(obj);
            callback(task);
        });
    }

    /// <summary>
    /// A click on the zone while the tool is held applies it; the tool leaves the inventory unless
    /// keepTool is set.
    /// </summary>
    protected void AddApplyToolTask(string toolId, ActiveZone zone, Action<Task> callback, bool keepTool)
    {
        AddTask(toolId, zone, () =>
        {
            if (InventoryPanel.heldItem != toolId)
            {
                return false;
            }
            InventoryPanel.heldItem = null;
            if (!keepTool)
            {
                Profiles.current.inventory.Remove(toolId);
                InventoryPanel.Refresh();
            }
            return true;
        }, callback);
    }

    void AddTask(string id, ActiveZone zone, Func<bool> tryComplete, Action<Task> callback)
    {
        string key = name + "_task_" + id;
        if (GameState.Has(key))
        {
            callback(new Task { complete = true });
            return;
        }
        zone.onMouseClick += responder =>
        {
            if (!GameState.Has(key) && tryComplete())
            {
                GameState.SetIfNot(key);
                callback(new Task());
            }
        };
    }

    protected void ShowPostCard(string id, Action onClose)
    {
        MessageDialog.DoShow("message_dialog", Localization.GetString(id), onClose);
    }

    /// <summary>
    /// The page flies off to the diary and goes; the journal gets the chapter.
    /// </summary>
    protected void FlyToDiary(Sprite sprite, string chapterId, Action done)
    {
        sprite.RunAction(Actions.Sequence.Create(
            Actions.LocalMoveTo.Create(FLY_TIME, DIARY_POS),
            Actions.CallFunc.Create(() =>
            {
                sprite.Hide();
                Profiles.current.journal.FindChapter(chapterId);
                done();
            })));
    }

    /// <summary>
    /// Marks the minigame done and goes back to the location it was opened from.
    /// </summary>
    protected void OnComplete()
    {
        GameState.SetIfNot(name + "_complete");
        App.LoadLevel(m_returnLocationID);
    }

    public virtual void OnSkip()
    {
        OnComplete();
    }
}
