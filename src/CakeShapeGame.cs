/*
 * Runs a pattern game over stacked cake layers: the active layer's shapes follow a repeating
 * pattern, one shape blinks, and the player clicks the side shape showing the same shape to fill
 * it. Start gives each side shape a random shape, hooks clicks and calls renderCake, which places
 * every layer and passes the layer at slot 0 to doInitBatter to build its pattern.
 * doSideShapeClick moves the blink through the layer; after the last shape every layer moves up
 * one slot, and the third finished layer ends the game with die(1). A wrong click costs a life and
 * is ignored on repeat until the next correct match.
 */
using System.Collections.Generic;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using UnityEngine;

public class CakeShapeGame : MainGameScript
{
    public LifeHUD lifeHUD;
    public AudioClip goodFX, badFX;

    public Transform[] cakePositions;
    public CakeLevel[] cakeBatters;
    
    public CakeShape[] sideShapes;

    int[] currentPattern;

    int currentShapeIndex;
    int currentPatternIndex;

    CakeShape currentBlinking;
    CakeLevel currentCakeBatter;

    int solvedLevels = 0;

    List<GameObject> alreadyClicked;

    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;

    bool canClick = true;

    // Use this for initialization
    void Start () {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        Randomizer rnd = new Randomizer(sideShapes[0].shapeRenderer.children, false);
               

        foreach (CakeShape cs in sideShapes)
        {
            cs.currentShape = rnd.getRandom(false);
            cs.gameObject.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(doSideShapeClick);
        }
        
        renderCake();
    }

    void doSideShapeClick(GameObject targetGameObject, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK || canClick == false) return;

        if (alreadyClicked.Contains(targetGameObject))
        {
            return;
        }

        if (targetGameObject.GetComponent<CakeShape>().currentShape == currentBlinking.currentShape)
        {
            alreadyClicked = new List<GameObject>();

            currentBlinking.solved = true;
            currentBlinking.blinking = false;

            currentShapeIndex++;


            if (currentShapeIndex >= currentCakeBatter.shapes.Length)
            {
                sManager.Play(goodFXClip);

                Debug.Log("Cake level done!");
                solvedLevels++;
                if (solvedLevels < 3)
                {
                    // Moving every layer up one slot shifts finished layers up and brings the
                    // layer at -1 to slot 0, where renderCake makes it the new batter.
                    foreach (CakeLevel cs in cakeBatters)
                    {
                        cs.currentIndex++;
                    }

                    renderCake();
                }
                else
                {
                    canClick = false;
                    Debug.Log("end game good!");
                    die(1);
                }
            }
            else
            {
                sManager.Play(goodFXClip);
                currentBlinking = currentCakeBatter.shapes[currentShapeIndex];
                currentBlinking.blinking = true;
            }
        }
        else
        {
            Debug.Log("bad click");

            sManager.Play(badFXClip);

            if (lifeHUD.decreaseLifes() <= 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD!");
                die(0);
                return;
            }

            alreadyClicked.Add(targetGameObject);
        }
    }

    void renderCake()
    {
        alreadyClicked = new List<GameObject>();

        foreach (CakeLevel cl in cakeBatters)
        {
            if (cl.currentIndex < 0)
            {
                cl.gameObject.SetActive(false);
            }
            else
            {
                cl.gameObject.SetActive(true);
                // Layers not yet at finalIndex sit 0.5 higher per slot; for example, slot 2 sits
                // 1.0 above cakePositions[2].
                cl.transform.position = cakePositions[cl.currentIndex].position;

                if (cl.finalIndex != cl.currentIndex) // rausite
                {
                    float yPosition = 0.5f * cl.currentIndex;
                    Vector3 temp = cl.transform.position;
                    temp.y += yPosition;
                    cl.transform.position = temp;
                }

                if (cl.currentIndex == 0) // aluat bazat:
                {
                    doInitBatter(cl);
                }
            }
        }
    }

    void doInitBatter(CakeLevel cakeBatter)
    {
        currentCakeBatter = cakeBatter;

        // The pattern has 3 entries when finalIndex is below 2, otherwise 2; each entry is a side
        // shape's shape, so every entry has a clickable match.
        currentPattern = new int[(cakeBatter.finalIndex<2) ? 3 : 2];

        Randomizer rnd = new Randomizer(sideShapes, false);

        for (int i = 0; i < currentPattern.Length; i++)
        {
            currentPattern[i] = sideShapes[rnd.getRandom(false)].currentShape;
        }

        currentShapeIndex = 0;
        int patternMod = 0;
        bool blinkd = false;
        for (int i = 0; i < cakeBatter.shapes.Length; i++)
        {
            CakeShape currentShape = cakeBatter.shapes[i];
            // patternMod cycles through the pattern: with 3 entries and five shapes the layer
            // reads a, b, c, a, b.
            currentShape.currentShape = currentPattern[patternMod];
            patternMod++;
            patternMod = (patternMod >= currentPattern.Length) ? 0 : patternMod;
            // Only the first interactive shape starts blinking, and currentShapeIndex starts at
            // its position.
            if (blinkd == false && currentShape.interactive == true)
            {
                blinkd = true;
                currentBlinking = currentShape;
                currentBlinking.blinking = true;
                currentShapeIndex = i;
            }

            if (currentShape.interactive == true)
            {
                // Interactive shapes hide their shape until they are solved.
                currentShape.shapeRenderer.CurrentChild.SetActive(false);
            }
        }
    }
}
