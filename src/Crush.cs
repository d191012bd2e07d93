/*
 * Runs a match-three board on grid. fillEmptySpaces parks new candies from generator in
 * invisibleGrid cells. Each Update moves them onto grid, pops one connected group per frame,
 * slides unsupported candies down, and refills once nothing falls. A click selects a movable
 * candy, and a second click swaps it with a neighbour only if that forms a line. A cell counts as
 * occupied when its grid transform has any child, so parenting decides occupancy. Reaching
 * popNeededToWin slides everything off and calls die(1); running out of gameTime calls die(0).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using EduUtils.GameUtil;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.DraggableObject;
using EduUtils.Sound;
using EduUtils.Interface;

public class Crush : MainGameScript
{
    /// <summary>
    /// Scan shapes for getElements: two cells one way, or one on each side; match tests loop over
    /// all six via Enum.GetValues.
    /// </summary>
    private enum CheckDirection
    {
        UP,//up
        DOWN,//down
        UP_DOWN,//up-down
        LEFT,//left
        RIGHT,//right
        LEFT_RIGHT //left-right
    }

    /// <summary>
    /// Turns a start and end point into a tween duration for falls and the closing slide.
    /// </summary>
    public TimeCalculator timeCalc = new TimeCalculator(6.02f, 1f);

    public AudioClip goodFX;
    public AudioClip badFX;
    public AudioClip clickFX;

    public bool game_enabled = true;
    public float gameTime = 180f;
    public Transform progressBar;
    public float downPositionYAfterWin = -6.23f;
    public float endGameWaitTime = 3.0f;

    /// <summary>
    /// Candies to pop for a win; also sets the progress bar's per-pop step.
    /// </summary>
    public int popNeededToWin = 100;

    public GridRep       grid;
    /// <summary>
    /// New candies wait here until Update moves them to the same row and column of grid.
    /// </summary>
    public GridRep invisibleGrid;

    public Sprite normalCell;
    public Sprite highlightCell;
    public GameObject replayButton;

    private List<CrushCandyElement> candyElements = new List<CrushCandyElement>();
    public CrushCandyElement _selectedCandy;
    /// <summary>
    /// A new value calls UnSelected on the old candy and Selected on the new one; assigning the
    /// current value does nothing.
    /// </summary>
    public CrushCandyElement selectedCandy
    {
        get { return _selectedCandy; }
        set
        {
            if (value == _selectedCandy) return;
            if (_selectedCandy != null) _selectedCandy.UnSelected();
            _selectedCandy = value;
            if (value != null) _selectedCandy.Selected();
        }
    }

    public ICandyGenerator generator;

    public static Crush instance;

    [ReadOnly]
    public int popCount;

    bool canClick;
    float progressBarIncreaseAmount;
    private Coroutine FadeOutScreenOverlayCoroutine;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip  = sManager.addSound(goodFX,  "SFX");
        badFXClip   = sManager.addSound(badFX,   "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        // With popNeededToWin 100, each popped candy adds 0.01 to the bar's Y scale.
        progressBarIncreaseAmount = 1f / popNeededToWin;

        instance = this;

        // Clicks land on cells rather than candies; cellClick finds the candy inside the clicked
        // cell.
        for (int i = grid.rows - 1; i >= 0; i--)
        {
            for (int j = grid.cols - 1; j >= 0; j--)
            {
                grid[i][j].AddComponent<MouseEventSystem>().MouseEvent += cellClick;
            }
        }

        fillEmptySpaces();       

        replayButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReplayButtonClicked;
        // Loss timer; Update cancels it by name on a win.
        Invoke("RanOutOutOfTime", gameTime);

        canClick = true;
    }


    private void RanOutOutOfTime()
    {
        game_enabled = false;
        Debug.Log("end game bad!");

        die(0);
    }

    private void ReplayButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            // Replay discards every candy and refills; fillEmptySpaces does nothing once
            // game_enabled is false.
            foreach (CrushCandyElement element in candyElements)
            {
                Destroy(element.gameObject);
            }

            candyElements.Clear();

            if (FadeOutScreenOverlayCoroutine != null)
            {
                StopCoroutine(FadeOutScreenOverlayCoroutine);
            }

            fillEmptySpaces();
        }
    }


    private void cellClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && game_enabled)
        {
            // Any occupied cell plays the click sound, even if its candy can't be picked.
            CrushCandyElement e = target.GetComponentInChildren<CrushCandyElement>();
            if (e != null)
            {
                sManager.Play(clickFXClip);
                // Falling and blocking candies ignore clicks.
                if (!e.isFalling && !e.isBlocking)
                {
                    if (selectedCandy == null)
                    {
                        if (e.movable)
                        {
                            selectCell(target);
                            selectedCandy = e;
                        }
                    }
                    else
                    {
                        // Clicking the selected candy again, or a cell that isn't a neighbour,
                        // just clears the selection.
                        if (selectedCandy == e)
                        {
                            selectedCandy = null;
                            selectCell(null);
                        }
                        else if (grid.isNeighbor(e.position, selectedCandy.position))
                        {
                            // Tests the selected candy placed in e's cell. Example: selected type
                            // 2 at (2,1), e at (2,2), type 2 at (2,3) and (2,4). RIGHT from (2,2)
                            // returns those two, and the selected candy makes three.
                            bool matchA = false;
                            foreach (CheckDirection cd in Enum.GetValues(typeof(CheckDirection)))
                            {
                                List<CrushCandyElement> elements = getElements(e.position, cd);
                                if (!elements.Contains(selectedCandy)) elements.Add(selectedCandy);
                                if (isMatch(elements)) matchA = true;
                            }

                            // Mirror test: e placed in the selected candy's cell.
                            bool matchB = false;
                            foreach (CheckDirection cd in Enum.GetValues(typeof(CheckDirection)))
                            {
                                List<CrushCandyElement> elements = getElements(selectedCandy.position, cd);
                                if (!elements.Contains(e)) elements.Add(e);
                                if (isMatch(elements)) matchB = true;
                            }

                            if (matchA || matchB)
                            {
                                selectedCandy.UnSelected();

                                // Swapping parents swaps cells at once, so both stay occupied.
                                // position keeps the old cell while target holds the new one, and
                                // Update's gravity pass sees the difference and tweens each candy
                                // into place.
                                Transform aT = selectedCandy.transform.parent;
                                selectedCandy.transform.parent = e.transform.parent;
                                e.transform.parent = aT;

                                selectedCandy.target = e.position;
                                e.target = selectedCandy.position;

                                // isMatch rejects any line holding a willMoveToMatch candy until
                                // doneFall clears it, so the line pops only after the slide ends.
                                if (matchA && !matchB) selectedCandy.willMoveToMatch = true;
                                if (matchB && !matchA) e.willMoveToMatch = true;
                                if (matchA && matchB)
                                {
                                    selectedCandy.willMoveToMatch = true;
                                    e.willMoveToMatch = true;
                                }

                                selectedCandy = null;
                                selectCell(null);
                            }
                            else
                            {
                                selectedCandy = null;
                                selectCell(null);
                                Debug.Log("Bad click!");
                                sManager.Play(badFXClip);
                            }
                        }
                        else
                        {
                            selectedCandy = null;
                            selectCell(null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets every cell to normalCell, then highlights the given one; null only clears.
    /// </summary>
    private void selectCell(GameObject cell)
    {
        for (int i = 0; i < grid.rows; i++)
        {
            for (int j = 0; j < grid.cols; j++)
            {
                grid[i][j].GetComponent<SpriteRenderer>().sprite = normalCell;
            }
        }

        if (cell != null)
        {
            cell.GetComponent<SpriteRenderer>().sprite = highlightCell;
        }
    }



    /// <summary>
    /// Row 0 is the top, since hasBelow looks at x + 1. True only when every grid cell above target
    /// in its column is empty; candies parked in invisibleGrid don't count.
    /// </summary>
    private bool canGoDown(GridPoint target)
    {
        for (int i = 0; i < target.x; i++)
        {
            if (hasCandy(new GridPoint(i, target.y))) return false;
        }
        return true;
    }

    /// <summary>
    /// Example: in a 5-row column with candies only in rows 3 and 4, rows 2, 1 and 0 all spawn. The
    /// new candies sit in invisibleGrid, so hasCandy on grid stays false for them.
    /// </summary>
    private void fillEmptySpaces()
    {
        if (!game_enabled)
        {
            return;
        }

        for (int i = grid.rows - 1; i >= 0; i--)
        {
            for (int j = grid.cols - 1; j >= 0; j--)
            {
                if ((!hasCandy(new GridPoint(i, j))) && (canGoDown(new GridPoint(i, j))))
                {
                    // The clone starts with position and target at this cell and its tweens
                    // paused; Update reparents it into grid.
                    CrushCandyElement candy = Instantiate(generator.getElement());
                    candy.target = new GridPoint(i, j);
                    candy.DOPause();
                    candy.position = new GridPoint(i, j);
                    candy.transform.parent = invisibleGrid[i][j].transform;
                    candy.transform.localPosition = Vector3.zero;
                    candyElements.Add(candy);
                    // Names follow the list size, so a name can repeat after removals.
                    candy.name = "candy" + candyElements.Count.ToString();
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!game_enabled) //if game enabled is false
        {
            return;
        }


        bool checkVMC = false;
        bool checkReallyIsFalling = false;
        List<CrushCandyElement> matchElements = null;

        foreach (CrushCandyElement candy in candyElements)
        {
            // A candy whose parent chain leads to invisibleGrid is freshly spawned; it moves into
            // its grid cell and tweens to the cell's origin.
            if (candy.transform.parent.parent.parent == invisibleGrid.transform)
            {
                // A pending spawn also counts as a possible move for the stuck check.
                checkVMC = true;

                candy.isFalling = true;
                candy.transform.parent = grid[candy.target.x][candy.target.y].transform;
                candy.position = candy.target;

                CrushCandyElement temp = candy;

                // Moving by the negative local offset ends at the cell centre; doneFall clears
                // isFalling on arrival.
                candy.transform.DOBlendableLocalMoveBy(
                        Vector3.zero - candy.transform.localPosition,
                        timeCalc.calcTime(candy.transform.localPosition, Vector3.zero), false)
                        .SetEase(Ease.Linear)
                        .OnComplete(() =>
                        {
                            doneFall(temp);
                        });
            }
            else
            {
                // The valid-move search stops after the first candy that has one.
                if (!checkVMC)
                {
                    if (checkHasValidMoves(candy)) checkVMC = true;
                }
            }

            // Every candy is tested, but only the last group of three or more found this frame is
            // popped.
            List<CrushCandyElement> elementList = getMach(candy, null);
            if (elementList.Count >= 3) matchElements = elementList;    
        }

        if (matchElements != null)
        {
            sManager.Play(goodFXClip);
            // Each candy in the group explodes; when its explosion reports AnimDone, removeMe
            // takes it off the board.
            foreach (CrushCandyElement ce in matchElements)
            {
                (ce as BrarilinCrushElement).Explode();
                (ce as BrarilinCrushElement).explosionEvent.AnimDone += removeMe;

                popCount++;
                progressBar.localScale = new Vector3(1, progressBar.localScale.y + progressBarIncreaseAmount, 1);
                // The return leaves Update at once, skipping the rest of the group and the gravity
                // pass; later frames return early because game_enabled is false.
                if (popCount >= popNeededToWin)
                {
                    selectedCandy = null;
                    selectCell(null);
                    game_enabled = false;
                    canClick = false;
                    CancelInvoke("RanOutOutOfTime");
                    StartCoroutine(MoveCandiesOutOfScreen());
                    return;
                }
            }
        }
        // Removals are applied after the loop, since a List can't change while foreach walks it.
        List<CrushCandyElement> gonnaRemove = new List<CrushCandyElement>();
        foreach (CrushCandyElement candy in candyElements)
        {
            if (!candy.isFalling && !candy.isBlocking)
            {
                // Gravity walks target down while the cell below is empty. Example: in 5 rows, a
                // candy at (1,2) with (2,2) and (3,2) empty and (4,2) filled gets target (3,2).
                if (grid.hasBelow(candy.position))
                {
                    bool landed = false;
                    while (!landed)
                    {
                        if (grid.hasBelow(candy.target))
                        {
                            GridPoint gp = new GridPoint(candy.target.x + 1, candy.target.y);
                            if (hasCandy(gp))
                            {
                                landed = true;
                            }
                            else
                            {
                                candy.target = gp;
                            }
                        }
                        else
                        {
                            landed = true;
                        }
                    }
                }
                else
                {
                    // A bottom-row candy whose BottomedOut returns true leaves the list, but its
                    // object stays in the cell.
                    if (candy.BottomedOut())
                    {
                        gonnaRemove.Add(candy);
                    }
                }

                // A target change from gravity or a swap reparents the candy to that cell and
                // starts a fall.
                if ((candy.position.x != candy.target.x) || (candy.position.y != candy.target.y))
                {
                    candy.position = candy.target;
                    candy.transform.parent = grid[candy.position.x][candy.position.y].transform;
                    candy.isFalling = true;

                    CrushCandyElement temp = candy;

                    candy.transform.DOBlendableLocalMoveBy(Vector3.zero - candy.transform.localPosition,
                        timeCalc.calcTime(candy.transform.localPosition, Vector3.zero), false)
                        .SetEase(Ease.Linear)
                        .OnComplete(() =>
                        {
                            doneFall(temp);
                        });
                }
            }
            // Includes falls started this frame.
            if (candy.isFalling) checkReallyIsFalling = true;
        }

        foreach (CrushCandyElement cce in gonnaRemove)
        {
            candyElements.Remove(cce);
        }

        // Refilling only when nothing moves means canGoDown sees settled columns.
        if (!checkReallyIsFalling)
        {
            hasAnim = false;
            fillEmptySpaces();
        }
        else
        {
            hasAnim = true;
        }

        // With no pending spawn, valid move or motion, the board is stuck; this is only logged.
        if ((!checkVMC) && (!checkReallyIsFalling) && (!hasAnim))
        {
            Debug.Log("No moves! Reset now ------------------------------------------------------------");
        }
    }

    /// <summary>
    /// True while any candy is falling; rewritten by every enabled Update.
    /// </summary>
    public bool hasAnim;

    /// <summary>
    /// target is the explosion object, a child of the candy. Unparenting empties the cell
    /// immediately, because Destroy takes effect later in the frame, so gravity sees the gap next
    /// Update.
    /// </summary>
    private void removeMe(GameObject target)
    {
        GameObject go = target.transform.parent.gameObject;

        candyElements.Remove(go.GetComponent<CrushCandyElement>());
        
        go.transform.parent = null;
        Destroy(go);
    }

    /// <summary>
    /// Any child of the cell counts, whatever its components.
    /// </summary>
    private bool hasCandy(GridPoint position)
    {
        return grid[position.x][position.y].transform.childCount > 0;
    }

    /// <summary>
    /// True if moving candy into any neighbour cell would complete a line there, using the same
    /// scan as the swap test in cellClick.
    /// </summary>
    private bool checkHasValidMoves(CrushCandyElement candy)
    {
        List<GridPoint> neighbors = grid.getNeighbors(candy.position, false);
        foreach (GridPoint n in neighbors)
        {
            foreach (CheckDirection cd in Enum.GetValues(typeof(CheckDirection)))
            {
                List<CrushCandyElement> elements = getElements(n, cd);
                if (!elements.Contains(candy)) elements.Add(candy);
                if (isMatch(elements)) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Collects up to two candies: two steps one way, or one each side for UP_DOWN and LEFT_RIGHT.
    /// Empty cells are skipped but the walk still advances. So with (1,0) empty and (2,0) filled,
    /// DOWN from (0,0) returns only the candy at (2,0).
    /// </summary>
    private List<CrushCandyElement> getElements(GridPoint position, CheckDirection direction)
    {
        List<CrushCandyElement> result = new List<CrushCandyElement>();
        GridPoint currentPosition = position;
        //check up
        if (direction == CheckDirection.UP)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint nextPosition = new GridPoint(position.x - i, position.y);
                // At a border the step is dropped and currentPosition stays put, so the second
                // step is dropped too.
                if (grid.hasAbove(currentPosition))
                {
                    if (hasCandy(nextPosition))
                    {
                        result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    currentPosition = nextPosition;
                }
            }
        }

        //check down
        if (direction == CheckDirection.DOWN)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint nextPosition = new GridPoint(position.x + i, position.y);
                if (grid.hasBelow(currentPosition))
                {
                    if (hasCandy(nextPosition))
                    {
                        result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    currentPosition = nextPosition;
                }
            }
        }

        //check left
        if (direction == CheckDirection.LEFT)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint nextPosition = new GridPoint(position.x, position.y - i);
                if (grid.hasToLeft(currentPosition))
                {
                    if (hasCandy(nextPosition))
                    {
                        result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    currentPosition = nextPosition;
                }
            }
        }

        //check right
        if (direction == CheckDirection.RIGHT)
        {
            for (int i = 1; i <= 2; i++)
            {
                GridPoint nextPosition = new GridPoint(position.x, position.y + i);
                if (grid.hasToRight(currentPosition))
                {
                    if (hasCandy(nextPosition))
                    {
                        result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                    }
                    currentPosition = nextPosition;
                }
            }
        }

        //up at down
        if (direction == CheckDirection.UP_DOWN)
        {
            if (grid.hasAbove(position))
            {
                GridPoint nextPosition = new GridPoint(position.x - 1, position.y);
                if (hasCandy(nextPosition))
                {
                    result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
            if (grid.hasBelow(position))
            {
                GridPoint nextPosition = new GridPoint(position.x + 1, position.y);
                if (hasCandy(nextPosition))
                {
                    result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
        }

        //left ad right
        if (direction == CheckDirection.LEFT_RIGHT)
        {
            if (grid.hasToLeft(position))
            {
                GridPoint nextPosition = new GridPoint(position.x, position.y - 1);
                if (hasCandy(nextPosition))
                {
                    result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
            if (grid.hasToRight(position))
            {
                GridPoint nextPosition = new GridPoint(position.x, position.y + 1);
                if (hasCandy(nextPosition))
                {
                    result.Add(grid[nextPosition.x][nextPosition.y].GetComponentInChildren<CrushCandyElement>());
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Callers pass at most three candies, two scanned plus one, so a match means exactly three of
    /// one type. All three must be matchable and none blocking, falling or flagged willMoveToMatch.
    /// A short list from a border scan never matches.
    /// </summary>
    private bool isMatch(List<CrushCandyElement> elements)
    {
        if (elements.Count < 3)
        {
            return false;
        }

        foreach (CrushCandyElement e in elements)
        {
            if (e.type != elements[0].type || e.matchable == false || e.isBlocking == true || e.isFalling == true || e.willMoveToMatch == true)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Adds every line of three through element, then searches each new non-falling member the same
    /// way. Lines of four or more and crossing lines therefore merge into one list. A candy already
    /// in the shared list isn't searched again, which ends the recursion. A candy with no line
    /// yields an empty list.
    /// </summary>
    private List<CrushCandyElement> getMach(CrushCandyElement element, List<CrushCandyElement> elements)
    {
        if (elements == null)
        {
            elements = new List<CrushCandyElement>();
        }

        List<CrushCandyElement> temp = new List<CrushCandyElement>();
        foreach (CheckDirection cd in Enum.GetValues(typeof(CheckDirection)))
        {
            List<CrushCandyElement> l = getElements(element.position, cd);
            l.Add(element);
            if (isMatch(l))
            {
                temp.AddRange(l);
            }
        }

        foreach (CrushCandyElement e in temp)
        {
            if (!elements.Contains(e) && !e.isFalling)
            {
                elements.Add(e);
                getMach(e, elements);
            }
        }
        return elements;
    }

    /// <summary>
    /// Clearing both flags lets the candy match, take clicks and fall again.
    /// </summary>
    private void doneFall(CrushCandyElement candy)
    {
        candy.willMoveToMatch = false;
        candy.isFalling       = false;
    }

    /// <summary>
    /// Detaches each candy and slides it down to downPositionYAfterWin. It waits for the longest
    /// slide plus 0.01 s, hides the grid, then waits endGameWaitTime before die(1).
    /// </summary>
    private IEnumerator MoveCandiesOutOfScreen()
    {
        float maxTime = 0;

        foreach (CrushCandyElement candy in candyElements)
        {
            candy.transform.parent = null;
            Vector3 pos = new Vector3(candy.transform.position.x, downPositionYAfterWin, 0);
            float time = timeCalc.calcTime(candy.transform.position, pos);
            if (time > maxTime) maxTime = time;
            candy.transform.DOMoveY(downPositionYAfterWin, time).SetEase(Ease.Linear);
        }
        yield return new WaitForSeconds(maxTime + 0.01f);

        grid.gameObject.SetActive(false);

        yield return new WaitForSeconds(endGameWaitTime);
        EndGameGood();
    }

    private void EndGameGood()
    {
        Debug.Log("end game good");
        die(1);
    }
}
