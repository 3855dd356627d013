/*
 * Runs a three-round puzzle in which runner items are dragged into cells so that linked items sit
 * in linked cells. The rounds are star, arrow and human, and the round number is kept in GameState
 * as the current step. Start wires the diary, mouse-key and lamp tasks, and applying the lamps
 * calls StartGame. Each round then goes InitObjects, then dragging in AddMovingLogic, then
 * CheckTargetPos, then CheckWinPos, then OnWin. OnWin parks every piece and moves to the next
 * round, or blinks all lamps and completes after round 3. Fixed pools of cells, items and webs are
 * built once and reused, and ResetObjects and InitNeededObjects reshape them for each round.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class Scene_17_mg_net : MinigameScene
{
    #region Fields
    [SerializeField]
    private ActiveZone m_zoneApplyLamps;
    [SerializeField]
    private ActiveZone m_zoneFindMouseKey;

    [SerializeField]
    private ActiveZone m_zoneTipDisplay;
    [SerializeField]
    private ActiveZone m_zoneTipDisplayAfterInsert;

    [SerializeField]
    private ActiveZone m_zoneFindDiary;

    [SerializeField]
    private Sprite m_layerMouseKey;
    [SerializeField]
    private Sprite m_layerPageDiary;
    [SerializeField]
    private Sprite m_layerRunner;
    [SerializeField]
    private Sprite m_layerBeam;

    [SerializeField]
    private Sprite m_layerRedLampInactive;
    [SerializeField]
    private Sprite m_layerGreenLampInactive;
    [SerializeField]
    private Sprite m_layerBlueLampInactive;
    [SerializeField]
    private Sprite m_layerRedLampOn;
    [SerializeField]
    private Sprite m_layerGreenLampOn;
    [SerializeField]
    private Sprite m_layerBlueLampOn;
    [SerializeField]
    private Sprite m_layerRedLampCompleted;
    [SerializeField]
    private Sprite m_layerGreenLampCompleted;
    [SerializeField]
    private Sprite m_layerBlueLampCompleted;

    [SerializeField]
    private Sprite m_layerBigStar;
    [SerializeField]
    private Sprite m_layerBigArrow;
    [SerializeField]
    private Sprite m_layerBigHuman;
    [SerializeField]
    private Sprite m_layerSmallHumanOn;
    [SerializeField]
    private Sprite m_layerSmallHumanOff;
    [SerializeField]
    private Sprite m_layerSmallStarOn;
    [SerializeField]
    private Sprite m_layerSmallStarOff;
    [SerializeField]
    private Sprite m_layerSmallArrowOn;
    [SerializeField]
    private Sprite m_layerSmallArrowOff;

    [SerializeField]
    private Sprite m_blueButtonScrewOpen;
    [SerializeField]
    private Sprite m_greenButtonScrewOpen;
    [SerializeField]
    private Sprite m_redButtonScrewOpen;

    [SerializeField]
    private GameObject m_containerRunner;
    [SerializeField]
    private GameObject m_containerBeam;
    [SerializeField]
    private GameObject m_containerZone;

    [SerializeField]
    private List<Sprite> m_starRunners;
    [SerializeField]
    private List<Sprite> m_arrowRunners;
    [SerializeField]
    private List<Sprite> m_humanRunners;

    [SerializeField]
    private Color m_wrongPosColor = Color.red;

    /// <summary>
    /// Item and cell pools are filled to OBJ_COUNT by GenerateObjects, and index i of each list
    /// belongs to link-table index i.
    /// </summary>
    private List<SItem> m_items = new List<SItem>();
    private List<SCell> m_cells = new List<SCell>();
    /// <summary>
    /// Web pool filled to WEB_COUNT. A round uses one web per undirected link, for example 13 for
    /// the star links, and the rest stay parked.
    /// </summary>
    private List<Spring> m_webs = new List<Spring>();

    [SerializeField]
    private ActiveZone m_zoneBack1;
    [SerializeField]
    private ActiveZone m_zoneBack2;

    [SerializeField]
    private List<Vector2> m_startPosArrow;
    [SerializeField]
    private List<Vector2> m_startPosHuman;
    [SerializeField]
    private List<Vector2> m_startPosStar;

    /// <summary>
    /// Adjacency per round, keyed by cell/item index. Every link appears in both endpoints' lists.
    /// </summary>
    private Dictionary<int, List<int>> m_linksArrow;
    private Dictionary<int, List<int>> m_linksHuman;
    private Dictionary<int, List<int>> m_linksStar;

    /// <summary>
    /// Centre of the circle of radius RADIUS that CheckMoveOut keeps a dragged item inside.
    /// </summary>
    private Vector2 CENTRAL_POS = new Vector2(825f, 560f);
    private const float RADIUS = 470f;

    /// <summary>
    /// False on a fresh visit and set true only by OnWin, so rounds 2 and 3 fly in from the
    /// previous round's runners only after a win in the same visit.
    /// </summary>
    private bool m_canMoving = false;

    /// <summary>
    /// Item being dragged. It is set on mouse down and cleared on release, before the win check.
    /// </summary>
    private SItem m_targetItem;

    private const int OBJ_COUNT = 15;
    /// <summary>
    /// Pool size only. The link tables need at most 13 webs.
    /// </summary>
    private const int WEB_COUNT = 19;
    private const float MOVING_TIME = 1f;

    /// <summary>
    /// Parking position for pool objects that the current round does not use.
    /// </summary>
    private Vector3 DEFAULT_POS = new Vector3(2600, 600, 0);

    /// <summary>
    /// World positions of the last finished round's runner sprites. New items start their fly-in
    /// from these.
    /// </summary>
    private List<Vector2> m_movingPos = new List<Vector2>();

    /// <summary>
    /// Number of cells and items used in the current round. It is taken from the runner list's
    /// length.
    /// </summary>
    private int m_currentCount;

    #endregion
    #region Methods

    public override void Awake()
    {
        base.Awake();
 m_returnLocationID = "17_zoom_machine";

        m_zoneApplyLamps.Hide();
        m_zoneFindMouseKey.Hide();

        m_layerRedLampInactive.Hide();
        m_layerGreenLampInactive.Hide();
        m_layerBlueLampInactive.Hide();
        m_layerRedLampOn.Hide();
        m_layerGreenLampOn.Hide();
        m_layerBlueLampOn.Hide();
        m_layerRedLampCompleted.Hide();
        m_layerGreenLampCompleted.Hide();
        m_layerBlueLampCompleted.Hide();

        m_redButtonScrewOpen.Hide();
        m_greenButtonScrewOpen.Hide();
        m_blueButtonScrewOpen.Hide();

 // Both back zones reload the return location. They stay hidden until the lamps are applied and
 // play starts, when the return portal is hidden in their place.
 m_zoneBack1.cursor = Cursor.Type.MoveDown;
 m_zoneBack1.onMouseClick += click =>
 {
 App.LoadLevel(m_returnLocationID);
 };
 m_zoneBack2.cursor = Cursor.Type.MoveDown;
 m_zoneBack2.onMouseClick += click =>
 {
 App.LoadLevel(m_returnLocationID);
 };
      
        m_zoneBack1.Hide();
        m_zoneBack2.Hide();


         // Tips shown on click, one before the lamps, one on the display and one after insertion.
         ShowTipOnClick(m_zoneApplyLamps, "17_mg_net_whithout_lamp");
         ShowTipOnClick(m_zoneTipDisplay, "17_mg_net_click_screen");
         ShowTipOnClick(m_zoneTipDisplayAfterInsert, "17_mg_net_with_lamps");
        // Draws the lamp and icon layers for the saved step, so a revisit shows the progress
        // already made.
        InitLayers();
    }
    private bool m_need_blink = true;

    private int m_currentStep = 0;

    /// <summary>
    /// The getter reloads from GameState on every read, so m_currentStep is only a cache. The step
    /// is 0 before play and 1 to 3 for the rounds, and the setter saves it at once, so leaving the
    /// scene resumes at that round.
    /// </summary>
    int currentStep
    {
        get { 
            m_currentStep = Convert.ToInt32(GameState.Get("17_mg_net_current_step", 0));
            return m_currentStep;
        }
        set { 
            m_currentStep = value;
            GameState.Set("17_mg_net_current_step", m_currentStep);
        }
    }

    void InitLayers()
    {
        // Turns blinking back on after OnWin stopped it, so the lamp of the new step can blink.
        m_need_blink = true;
        switch (currentStep)
        {
            case 0:
                m_layerBigArrow.Hide();
                m_layerBigStar.Hide();
                m_layerBigHuman.Hide();

                m_layerBlueLampOn.Hide();
                m_layerGreenLampOn.Hide();
                m_layerRedLampOn.Hide();

                m_layerSmallArrowOn.Hide();
                m_layerSmallHumanOn.Hide();
                m_layerSmallStarOn.Hide();

                m_greenButtonScrewOpen.Hide();
                m_redButtonScrewOpen.Hide();
                m_blueButtonScrewOpen.Hide();
                // Before the first round the inactive lamps and the off icons appear only once the
                // lamps have been inserted.
                if (GameState.Has("17_zoom_mg_net_lamps_inserted"))
                {
                    m_layerBlueLampInactive.Show();
                    m_layerRedLampInactive.Show();
                    m_layerGreenLampInactive.Show();

                    m_layerSmallArrowOff.Show();
                    m_layerSmallHumanOff.Show();
                    m_layerSmallStarOff.Show();
                }
                else
                {
                    m_layerSmallArrowOff.Hide();
                    m_layerSmallHumanOff.Hide();
                    m_layerSmallStarOff.Hide();
                }
                break;
            case 1:
                m_layerBigStar.ShowAndFadeIn();
                m_layerBigArrow.Hide();
                m_layerBigHuman.Hide();

                // The active lamp is shown at opacity 0 so that blink_lamp can fade it in and out.
                // The same pattern is used for red in step 2 and blue in step 3.
                m_layerGreenLampOn.Show();
                m_layerGreenLampOn.opacity = 0;

                m_layerGreenLampCompleted.Show();
                m_layerGreenLampInactive.Hide();

                m_layerRedLampOn.Hide();
                m_layerRedLampCompleted.Hide();
                m_layerRedLampInactive.Show();

                m_layerBlueLampOn.Hide();
                m_layerBlueLampCompleted.Hide();
                m_layerBlueLampInactive.Show();

                m_layerSmallStarOn.ShowAndFadeIn();
                m_layerSmallStarOff.Hide();

                m_layerSmallArrowOn.Hide();
                m_layerSmallArrowOff.Show();

                m_layerSmallHumanOn.Hide();
                m_layerSmallHumanOff.Show();
                blink_lamp(m_layerGreenLampOn);

                break;
            case 2:
                m_layerBigStar.Hide();
                m_layerBigArrow.ShowAndFadeIn();
                m_layerBigHuman.Hide();

                m_layerGreenLampOn.Hide();
                m_layerGreenLampCompleted.Show();
                m_layerGreenLampInactive.Hide();

                m_layerRedLampOn.Show();
                m_layerRedLampOn.opacity = 0;
                m_layerRedLampCompleted.Show();
                m_layerRedLampInactive.Hide();

                m_layerBlueLampOn.Hide();
                m_layerBlueLampCompleted.Hide();
                m_layerBlueLampInactive.Show();

                // The finished round's small icon fades out, and the screw of the finished green
                // round stays open from here on.
                m_layerSmallStarOn.FadeOutAndHide();
                m_layerSmallStarOff.ShowAndFadeIn();

                m_layerSmallArrowOn.Show();
                m_layerSmallArrowOff.Hide();

                m_layerSmallHumanOn.Hide();
                m_layerSmallHumanOff.Show();

                m_greenButtonScrewOpen.Show();

                blink_lamp(m_layerRedLampOn);
                break;
            case 3:
                m_layerBigStar.Hide();
                m_layerBigArrow.Hide();
                m_layerBigHuman.ShowAndFadeIn();

                m_layerGreenLampOn.Hide();
                m_layerGreenLampCompleted.Show();
                m_layerGreenLampInactive.Hide();

                m_layerRedLampOn.Hide();
                m_layerRedLampCompleted.Show();
                m_layerRedLampInactive.Hide();

                m_layerBlueLampOn.Show();
                m_layerBlueLampOn.opacity = 0;
                m_layerBlueLampCompleted.Show();
                m_layerBlueLampInactive.Hide();

                m_layerSmallStarOn.Hide();
                m_layerSmallStarOff.Show();

                m_layerSmallArrowOn.FadeOutAndHide();
                m_layerSmallArrowOff.ShowAndFadeIn();

                m_layerSmallHumanOn.Show();
                m_layerSmallHumanOff.Hide();

                m_greenButtonScrewOpen.Show();
                m_redButtonScrewOpen.Show();

                blink_lamp(m_layerBlueLampOn);
                break;

        }
    }

    /// <summary>
    /// Blinks with a 1-second cycle that restarts itself. The flag is read only at the end of each
    /// cycle, so after m_need_blink goes false the running cycle finishes and then the chain stops.
    /// </summary>
    void blink_lamp(Sprite layer)
    {
        layer.RunAction(Actions.Sequence.Create(
                            Actions.FadeIn.Create(0.5f),
                            Actions.FadeOut.Create(0.5f),
                            Actions.CallFunc.Create(() =>
                                {
                                    if(m_need_blink)
                                        blink_lamp(layer);
                                })));
    }

    public override void Start()
    {
        base.Start();

        // Once the sphere is in but before the lamps, the star round is laid out as a still
        // preview with its webs hidden. Input is not wired, because AddMovingLogic runs only from
        // StartGame.
        if (GameState.Has("17_zoom_sphere_inserted") && !GameState.Has("17_zoom_mg_net_lamps_inserted"))
        {
            LinksInit();
            GenerateObjects();

            InitNeededObjects(m_starRunners, m_linksStar, m_startPosStar, false);

            foreach (var web in m_webs)
            {
                web.Hide();
            }
        }

        // Play input stays off and the inventory panel stays up until the lamps task succeeds.
        readyToPlay = false;
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();

        // Taking the diary page sets the note flag. On the first pick-up the postcard plays, the
        // page flies to the diary, and only then does the mouse-key zone appear.
        AddTriggerTask(m_zoneFindDiary, (Task task) => {
            m_zoneFindDiary.Hide();
            GameState.SetIfNot("12_find_note");
            if (!task.complete)
            {
            ShowPostCard("chapter_04", () =>
            {
                FlyToDiary(m_layerPageDiary, "chapter_04", () =>
                {
                    m_zoneFindMouseKey.Show();
                });
            });}
            else
            {
                // When the task is already complete the animation is skipped: the page is hidden,
                // the chapter is registered and the mouse key is offered right away.
                m_layerPageDiary.Hide();
                Profiles.current.journal.FindChapter("chapter_04");
                m_zoneFindMouseKey.Show();
            }
        
        }, Cursor.Type.HandAnimated);

        AddFindToolTask("17_mouse_key", m_layerMouseKey.gameObject, m_zoneFindMouseKey, (task) => {
            GameState.SetIfNot("17_mouse_key_finded");
            m_zoneFindMouseKey.Hide();
        
        });

        // The lamps zone is offered only after both the sphere and the mouse key are in the state.
        if (GameState.Has("17_zoom_sphere_inserted") && GameState.Has("17_mouse_key_finded"))
        {
            m_zoneApplyLamps.Show();
        }

        AddApplyToolTask("17_lamps", m_zoneApplyLamps, (task) =>
        {
            m_zoneApplyLamps.Hide();
            m_zoneTipDisplay.Hide();
            m_zoneTipDisplayAfterInsert.Show();
            GameState.SetIfNot("17_zoom_mg_net_lamps_inserted");
            // The after-insert tip only stays visible when the sphere is missing. With the sphere
            // in, the scene switches straight to play mode.
            if (GameState.Has("17_zoom_sphere_inserted"))
            {
                m_zoneTipDisplayAfterInsert.Hide();
                readyToPlay = true;
                GenericPanel<InventoryPanel>.Hide();
                GenericPanel<MinigamePanel>.Show();
                m_returnPortal.Hide();
                m_zoneBack1.Show();
                m_zoneBack2.Show();
                
                // Only the first completion starts at round 1. When the task reports itself
                // complete, the saved step is kept and play resumes there.
                if(!task.complete)
                {
                    currentStep = 1;
                    InitLayers();
                }
                StartGame();
            }
        }, false);

    }

    public override void OnSkip()
    {
        base.OnSkip();
    }

    private void LinksInit(){
        m_linksArrow = new Dictionary<int, List<int>>();
        // Rebuilt on every call, so calling it again from StartGame after the preview is harmless.
        // Each list is in ascending order, and CheckWebs depends on that order.
        m_linksArrow.Add(0, new List<int>() { 1, 4 });
        m_linksArrow.Add(1, new List<int>() { 0, 2, 5 });
        m_linksArrow.Add(2, new List<int>() { 1, 3 });
        m_linksArrow.Add(3, new List<int>() { 2, 5, 8 });
        m_linksArrow.Add(4, new List<int>() { 0, 5, 6 });
        m_linksArrow.Add(5, new List<int>() { 1, 3, 4 });
        m_linksArrow.Add(6, new List<int>() { 4, 7 });
        m_linksArrow.Add(7, new List<int>() { 6, 8 });
        m_linksArrow.Add(8, new List<int>() { 3, 7 });

        m_linksHuman = new Dictionary<int, List<int>>();
        m_linksHuman.Add(0, new List<int>() { 1 });
        m_linksHuman.Add(1, new List<int>(){0, 2, 3, 5});
        m_linksHuman.Add(2, new List<int>() { 1 });
        m_linksHuman.Add(3, new List<int>() { 1, 4, 7});

        m_linksHuman.Add(4, new List<int>() { 3, 5, 8, 9 });
        m_linksHuman.Add(5, new List<int>() { 1, 4, 6 });
        m_linksHuman.Add(6, new List<int>() { 5 });   
        m_linksHuman.Add(7, new List<int>() { 3 });
        m_linksHuman.Add(8, new List<int>() { 4,9});
        m_linksHuman.Add(9, new List<int>() { 4, 8 });

        m_linksStar = new Dictionary<int, List<int>>();
        m_linksStar.Add(0, new List<int>() { 1, 6 });
        m_linksStar.Add(1, new List<int>() { 0, 2 });
        m_linksStar.Add(2, new List<int>() { 1, 3 });
        m_linksStar.Add(3, new List<int>() { 2, 4, 9 });
        m_linksStar.Add(4, new List<int>() { 3, 5, 8, 9 });
        m_linksStar.Add(5, new List<int>() { 4, 6, 7, 8 });
        m_linksStar.Add(6, new List<int>() { 0, 5, 7 });
        m_linksStar.Add(7, new List<int>() { 5, 6 });
        m_linksStar.Add(8, new List<int>() { 4, 5 });
        m_linksStar.Add(9, new List<int>() { 3, 4 });

    }
    /// <summary>
    /// Starts the game.
    /// </summary>
    void StartGame(){
        // The pools must exist before InitObjects indexes them, and the links must be built before
        // InitNeededObjects reads them.
        LinksInit();
        GenerateObjects();

        // The item handlers are set with assignment, not +=, so wiring them again replaces them
        // instead of stacking. The webs are shown here because the preview left them hidden.
        InitObjects();
        AddMovingLogic();

         foreach (var web in m_webs)
        {
            web.Show();
        }

    }

    /// <summary>
    /// Adds the moving logic.
    /// </summary>
    void AddMovingLogic(){
        // Pressing an item starts a drag that lasts until release. Release snaps the item into a
        // free cell if it is over one, recolors its webs and tests for a win.
        foreach (var item in m_items) {
            item.selfSprite.cursor = Cursor.Type.HandAnimated;
            item.selfSprite.onMouseDown = (m) => {
                m_targetItem = m.gameObject.GetComponent<SItem>();
                // Lifting a placed item frees its cell and undoes the +20 z that CheckTargetPos
                // added when it was placed.
                if(m_targetItem.occupiedCell != null)
                {
                    m_targetItem.occupiedCell.currentItem = null;
                    m_targetItem.occupiedCell = null;
                    m_targetItem.selfSprite.z -= 20f;
                }

                // With no occupied cell, every web of the item turns to the wrong-position color
                // while it is held.
                CheckWebs(m_targetItem);

                m_targetItem.selfSprite.PlayAnimation(ChangeType.StartToEndCycled);
                // Raises the item by 100 in z during the drag, and release adds it back.
                m_targetItem.selfSprite.z -= 100f;

                App.TrackMouse(
                    (v1) => {m_targetItem.selfSprite.pos = CheckMoveOut(v1);}, 
                    (v2) => {
                        // The drop point is clamped into the circle first. If no free cell
                        // contains the item, it stays where it was dropped.
                        m_targetItem.selfSprite.pos = CheckTargetPos(CheckMoveOut(v2));
                        m_targetItem.selfSprite.StopAnimation();
                        m_targetItem.selfSprite.z += 100f;
                        CheckWebs(m_targetItem);
                        m_targetItem = null;

                        if (CheckWinPos())
                        {
                            OnWin();
                        }
                    });
            };
        }
    }

    /// <summary>
    /// Checks if the movement goes out of the play zone.
    /// </summary>
    /// <returns>The position kept inside the play zone.</returns>
    /// <param name="pos">Position.</param>
    Vector2 CheckMoveOut(Vector2 pos){
        // A point outside the circle is pulled back along its ray from the centre. For example
        // (1425, 560) lies 600 from (825, 560), so it becomes (1295, 560), which is 470 away.
        if (Vector2.Distance(pos, CENTRAL_POS) > RADIUS)
            return (Vector2.ClampMagnitude(pos - CENTRAL_POS, RADIUS) + CENTRAL_POS);
        return pos;
    }

    /// <summary>
    /// Checks the target position to occupy.
    /// </summary>
    /// <returns>The target position.</returns>
    /// <param name="pos">targetPos.</param>
    Vector2 CheckTargetPos(Vector2 pos){

        // The first free cell in index order whose collider bounds strictly contain the item's
        // current sprite position wins. That position is the one the last move update set.
        // Occupied cells are skipped, so a drop onto a taken cell leaves the item loose.
        for (int i = 0; i < m_cells.Count; i++) {
            if(m_cells[i].currentItem == null){
                // If no cell matches, the incoming pos is returned unchanged and the item stays
                // unplaced.
                if(m_targetItem.selfSprite.pos.x>m_cells[i].selfZone.collider.bounds.min.x){
                    if(m_targetItem.selfSprite.pos.x < m_cells[i].selfZone.collider.bounds.max.x){
                        if(m_targetItem.selfSprite.pos.y>m_cells[i].selfZone.collider.bounds.min.y){
                            if(m_targetItem.selfSprite.pos.y<m_cells[i].selfZone.collider.bounds.max.y){
                                m_targetItem.occupiedCell = m_cells[i];
                                m_targetItem.selfSprite.z += 20f;
                                    m_cells[i].currentItem = m_targetItem;
                                pos = m_cells[i].selfZone.pos;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// Checks a correctness of the placement of elements.
    /// </summary>
    /// <returns><c>true</c>, if win pos was checked, <c>false</c> otherwise.</returns>
    bool CheckWinPos(){
        bool res = true;

        // The win check walks only the m_currentCount cells used this round. Every used cell needs
        // an item, the same number of links, and each linked cell must hold one of that item's
        // linked items. Placing item 3 of the star round on cell 5 fails, since cell 5 has four
        // links and item 3 has three.
        for (int i = 0; i < m_currentCount; i++) {
            if(m_cells[i].currentItem == null)
                return false;
            else if(m_cells[i].closeinCells.Count!=m_cells[i].currentItem.closeinItems.Count)
                return false;
            else{
                List<SCell> cells = m_cells[i].closeinCells;
                for(int j = 0; j < cells.Count; j++){
                    if(cells[j].currentItem == null)
                        return false;
                    else if(!(m_cells[i].currentItem.closeinItems.Contains(cells[j].currentItem)))
                        return false;
                }
            }
        }
        // res never changes, so the result is true only when no check above returned false.
        return res;
    }

    /// <summary>
    /// Recolors the web depending on its connection to its neighbours.
    /// </summary>
    void CheckWebs(SItem item){
        SCell cell = item.occupiedCell;
        if(cell!=null){
            // Web i is colored by neighbour i. This works because InitNeededObjects adds
            // closeinItems and closeinWebs in the same order while every link list is ascending. A
            // neighbour that is unplaced, or placed in a cell not linked to this one, gives the
            // wrong color.
            List<SItem> neighbours = item.closeinItems;
            List<Spring> webs = item.closeinWebs;
            for(int i = 0; i < neighbours.Count; i++){
                if(cell.closeinCells.Contains(neighbours[i].occupiedCell))
                    webs[i].selfSprite.color = Color.white;
                else
                    webs[i].selfSprite.color = m_wrongPosColor;
            }
        }else{
            // With the item unplaced, every web touching it is marked wrong, including webs shared
            // with correctly placed neighbours.
            foreach(var web in item.closeinWebs)
                web.selfSprite.color = m_wrongPosColor;
        }
    }

    /// <summary>
    /// Actions if it's a win.
    /// </summary>
    void OnWin(){
        Sprite BIG = null;
        Sprite BIG_2 = null;
        Sprite SMALL = null;
        Sprite SCREW = null;
        Sprite LAMP = null;
        Sprite LAMP_2 = null;
        List<Sprite> prototype = null;
        // Picks the big layer that blinks for the round just won and the runner list that will
        // seed the next round's fly-in positions.
        switch(currentStep){
            case 1:
                 BIG = m_layerBigStar;
                 BIG_2 = m_layerBigArrow;
                 SMALL = m_layerSmallArrowOn;
                 SCREW = m_greenButtonScrewOpen;
                 LAMP = m_layerGreenLampOn;
                 LAMP_2 = m_layerRedLampOn;
                 prototype = m_starRunners;
                break;
            case 2:
                 BIG = m_layerBigArrow;
                 BIG_2 = m_layerBigHuman;
                 SMALL = m_layerSmallHumanOn;
                 SCREW = m_redButtonScrewOpen;
                 LAMP = m_layerRedLampOn;
                 LAMP_2 = m_layerBlueLampOn;
                 prototype = m_arrowRunners;
                break;
            case 3:
                 BIG = m_layerBigHuman;
                 BIG_2 = null;
                 SMALL = null;
                 SCREW = m_blueButtonScrewOpen;
                 LAMP = null;
                 LAMP_2 = null;
                 prototype = m_humanRunners;
                 m_blueButtonScrewOpen.Show();
                break;
        }

        // All pieces are parked and unlinked at once, and the next layout comes only after the
        // 2-second timer.
        ResetObjects();

        // The big picture fades out and in three times, taking 3 seconds, which overlaps the
        // 2-second timer.
        if (BIG != null)
            BIG.RunAction(Actions.Repeat.Create(Actions.Sequence.Create(Actions.FadeOut.Create(0.5f), Actions.FadeIn.Create(0.5f)), 3));

        // The 2-second wait outlasts the 1-second blink cycle, so the old lamp chain ends before
        // InitLayers sets the flag back and starts the next lamp.
        m_need_blink = false;
        AddTimer(2f, (timer) =>
        {
            // Saves the won round's runner positions as fly-in starts before the step changes.
            SetMovingPos(prototype);
            if (currentStep < 3)
            {
                currentStep++;
                // Advancing the step also saves it. From now on this visit's rounds fly their
                // items in.
                m_canMoving = true;
                InitObjects();
                InitLayers();
            }
            else
            {
                // After round 3 all three lamps fade in and out three times, taking 3 seconds in
                // all, and the 3-second timer then finishes the minigame.
                m_layerBlueLampOn.opacity = 0;
                m_layerGreenLampOn.opacity = 0;
                m_layerRedLampOn.opacity = 0;

                m_layerBlueLampOn.Show();
                m_layerGreenLampOn.Show();
                m_layerRedLampOn.Show();

                m_layerBlueLampOn.RunAction(Actions.Repeat.Create(Actions.Sequence.Create(Actions.FadeIn.Create(0.5f), Actions.FadeOut.Create(0.5f)), 3));
                m_layerGreenLampOn.RunAction(Actions.Repeat.Create(Actions.Sequence.Create(Actions.FadeIn.Create(0.5f), Actions.FadeOut.Create(0.5f)), 3));
                m_layerRedLampOn.RunAction(Actions.Repeat.Create(Actions.Sequence.Create(Actions.FadeIn.Create(0.5f), Actions.FadeOut.Create(0.5f)), 3));
                AddTimer(3f, (timer2)=>
                {
                    OnComplete();
                });
            }
        });
    }

    /// <summary>
    /// Generates the zones to place the items and the runner sprites of items and webs.
    /// </summary>
    void GenerateObjects(){
        // Makes only what is not made yet: when the lamps go in during the visit that laid out the
        // preview, StartGame reuses the preview's set, and the reset below parks it.
        for (int i = m_cells.Count; i < OBJ_COUNT; i++) {
            // Each cell is a hidden zone with a 100 by 100 box collider and an SCell, and
            // CheckTargetPos tests against that box. Each item is a clone of the runner sprite
            // with an SItem.
            GameObject obj_zone = new GameObject("zone_" + i);
            obj_zone.transform.parent = m_containerZone.transform;
            ActiveZone obj_zone_activezone = obj_zone.AddComponent<ActiveZone>();
            BoxCollider box = obj_zone.AddComponent<BoxCollider>();
            box.size = new Vector3(100, 100);
            SCell cell = obj_zone.AddComponent<SCell>();
            m_cells.Add(cell);

            Sprite obj_sprite = m_layerRunner.Clone();
            obj_sprite.name = "item_" + i;
            obj_sprite.transform.parent = m_containerRunner.transform;
            SItem item = obj_sprite.gameObject.AddComponent<SItem>();
            m_items.Add(item);
            if (camera != null){
                obj_zone_activezone.gameObject.layer = 15;
                obj_sprite.gameObject.layer = 15;
            }
        }

        for (int i = m_webs.Count; i < WEB_COUNT; i++) {

            Sprite obj_sprite = m_layerBeam.Clone();
            obj_sprite.name = "web_" + i;
            obj_sprite.transform.parent = m_containerBeam.transform;
            Spring web = obj_sprite.gameObject.AddComponent<Spring>();
            m_webs.Add(web);
            if (camera != null){
                obj_sprite.gameObject.layer = 15;
            }
        }

        ResetObjects();
    }

    /// <summary>
    /// Resets the state of objects.
    /// </summary>
    void ResetObjects(){
        // Expects both pools to be full, with OBJ_COUNT cells and items and WEB_COUNT webs. Link
        // lists are cleared here because InitNeededObjects only appends.
        for (int i = 0; i < OBJ_COUNT; i++) {
            m_cells[i].transform.localPosition = DEFAULT_POS;
            m_cells[i].closeinCells.Clear();
            m_cells[i].currentItem = null;

            m_items[i].transform.localPosition = DEFAULT_POS;
            m_items[i].closeinItems.Clear();   
            m_items[i].closeinWebs.Clear();   
            m_items[i].occupiedCell = null;   
        }

        for (int i = 0; i < WEB_COUNT; i++) {
            m_webs[i].transform.localPosition = DEFAULT_POS;
            m_webs[i].ResetEdges();
            m_webs[i].isStretchable = false;
            m_webs[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Inits the needed objects.
    /// </summary>
    void InitObjects(){
        // Round 1 never flies in. Rounds 2 and 3 fly in only when m_canMoving was set by a win in
        // this visit, and otherwise they appear in place.
        switch(currentStep){
            case 1:
                 InitNeededObjects(m_starRunners, m_linksStar, m_startPosStar, false);
                break;
            case 2:
                InitNeededObjects(m_arrowRunners, m_linksArrow, m_startPosArrow, m_canMoving);
                break;
            case 3:
                InitNeededObjects(m_humanRunners, m_linksHuman, m_startPosHuman, m_canMoving);
                break;
        }
    }

    /// <summary>
    /// Inits the needed objects.
    /// </summary>
    /// <param name="animPrototype">Anim prototype.</param>
    /// <param name="links">Links.</param>
    /// <param name="startPos">Start position.</param>
    /// <param name="withMoving">If set to <c>true</c> with moving.</param>
    void InitNeededObjects(List<Sprite> animPrototype, Dictionary<int, List<int>> links, List<Vector2> startPos, bool withMoving){

        // The round's size comes from its runner list, and startPos and the first m_currentCount
        // entries of links must be at least that long. The link lists hold 9 or 10 entries against
        // OBJ_COUNT 15, so unused cells and items remain at DEFAULT_POS.
        m_currentCount = animPrototype.Count;
        int movingPosIndex = 0;

        // Cell i sits at the world position of runner sprite i with z zeroed, and item i starts at
        // startPos[i], which is away from its cell.
        for (int i = 0; i < m_currentCount; i++) {
            Vector3 itemPos = animPrototype[i].transform.position;
            itemPos.z = 0;
            m_cells[i].transform.localPosition = itemPos;

            SetStartPos(m_items[i], startPos[i], movingPosIndex, withMoving);
            // Moving starts cycle through m_movingPos and wrap to 0. With 3 stored positions,
            // items use 0, 1, 2, 0, 1 and so on. Moving mode needs a non-empty m_movingPos.
            if (withMoving)
                if(movingPosIndex==m_movingPos.Count-1)
                    movingPosIndex = 0;
                else movingPosIndex++;

            // Item and cell links are built from the same table entry, so their counts match, as
            // CheckWinPos requires of a solved board.
            foreach (var neighbourIndex in links[i]){
                m_cells[i].closeinCells.Add(m_cells[neighbourIndex]);
                m_items[i].closeinItems.Add(m_items[neighbourIndex]);
            }
        }
        // Webs are joined only after the fly-in time, MOVING_TIME, or right away when nothing
        // moves. m_currentCount is read when the timer fires, not when it is set.
        AddTimer(withMoving?MOVING_TIME:0.0f, (t) =>{
            // Both directions of each link are recorded, so a link gets one web. For example, the
            // star link 0–1 is made at i = 0 and skipped at i = 1, which gives 13 webs for the ten
            // star entries.
            List<KeyValuePair<int, int>> pairList = new List<KeyValuePair<int, int>>();
            int currentWeb = 0;
            for (int i = 0; i < m_currentCount; i++) {
                for (int j = 0; j < links[i].Count; j++) {
                    int item_j = links[i][j];
                    // Each new web joins the two items and goes into both items' web lists, in the
                    // order CheckWebs relies on.
                    if(!(pairList.Contains(new KeyValuePair<int, int>(i, item_j)))){
                        pairList.Add(new KeyValuePair<int, int>(i, item_j));
                        pairList.Add(new KeyValuePair<int, int>(item_j, i));
                        m_webs[currentWeb].SetEdges(m_items[i].gameObject, m_items[item_j].gameObject);
                        m_webs[currentWeb].isStretchable = true;
                        m_items[i].closeinWebs.Add(m_webs[currentWeb]);
                        m_items[item_j].closeinWebs.Add(m_webs[currentWeb]);
                        currentWeb++;
                    }
                }
            }
            // Every item is still unplaced after the reset, so all new webs start in the
            // wrong-position color. Unused items have no webs and change nothing.
            foreach (var item in m_items) {
                CheckWebs(item);
            }
        });

    }

    /// <summary>
    /// Sets the start position.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="startPos">Start position.</param>
    /// <param name="movingPosIndex">Moving position index.</param>
    /// <param name="withMoving">If set to <c>true</c> with moving.</param>
    void SetStartPos(SItem item, Vector2 startPos, int movingPosIndex, bool withMoving){
        // Without moving, the item simply appears at its start position with no rotation.
        if(!withMoving)
            item.transform.localPosition = startPos;
        else{

            // Vector2.Angle gives an unsigned angle from up, and the x comparison picks its sign
            // before adding 180. This turns the item's up axis toward its destination. For
            // example, a start directly below gives 0, which becomes 180, and a source to the
            // right gives 90, which becomes 90.
            float angle = Vector2.Angle(m_movingPos[movingPosIndex]-startPos, new Vector2(0, 1));
            angle = 180 + (m_movingPos[movingPosIndex].x<=startPos.x ? angle : -angle);

            item.transform.eulerAngles = new Vector3(0, 0, angle);

            // The item jumps to its moving start and glides to startPos over MOVING_TIME, keeping
            // the sprite's z. Its rotation is cleared when it arrives.
            item.transform.localPosition = m_movingPos[movingPosIndex];
            Actions.LocalMoveTo move = Actions.LocalMoveTo.Create(MOVING_TIME, new Vector3(startPos.x, startPos.y, item.selfSprite.transform.localPosition.z));
            item.selfSprite.RunAction(Actions.Sequence.Create(
                move,
                Actions.CallFunc.Create (() => {
                    item.transform.eulerAngles = Vector3.zero;
                })));
                }
            
    }
    
    /// <summary>
    /// Sets the moving position filled with start positions.
    /// </summary>
    /// <param name="prototype">Prototype.</param>
    void SetMovingPos(List<Sprite> prototype){
        // Cleared first, so a null prototype leaves the list empty.
        m_movingPos.Clear();
        if(prototype!=null){
            foreach (var sprite in prototype) {
                m_movingPos.Add(sprite.transform.position);
            }
        }
    }

    #endregion
}
