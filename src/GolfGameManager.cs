/*
 * Lets the player choose one of two difficulty buttons, sets a number range for it and animates
 * into the game area. The first button gives the range 0 to 4; any other button gives 4 to 9.
 * After a 1 s delay the other button fades out over 1 s. The chosen button then moves to x = 0,
 * and mainCadru slides to x = 19.07 before MainObject is switched on.
 */
using DG.Tweening;
using EduUtils.Events;
using UnityEngine;

public class GolfGameManager : MonoBehaviour
{
    public GameObject[] Buttons;
    public Transform mainCadru;
    public GameObject MainObject;

    [ReadOnly]
    public int minValue, maxValue;
    /// <summary>
    /// Set false on the first valid click and never set back here, so only one level can ever be
    /// chosen.
    /// </summary>
    private bool canClick = true;
    
    private void Start()
    {
        foreach (var butt in Buttons)
            butt.GetOrAddComponent<MouseEventSystem>().MouseEvent += ChooseLevel;
    }

    void ChooseLevel(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            int index = System.Array.IndexOf(Buttons, target);
            canClick = false;
            // Index 0 is the first button. Any other result, including -1 for an unknown target,
            // takes the second branch.
            if (index == 0)
            {
                minValue = 0;
                maxValue = 4;
                // The chain runs fade, then move, then CreateGame, so the game panel only starts
                // moving after both button animations have finished.
                Buttons[1].GetComponent<SpriteRenderer>().DOFade(0, 1).SetDelay(1).OnComplete(() =>
                {
                    Buttons[0].transform.DOMoveX(0, 1).OnComplete(CreateGame);
                });
                
            }
            else
            {
                minValue = 4;
                maxValue = 9;
                Buttons[0].GetComponent<SpriteRenderer>().DOFade(0, 1).SetDelay(1).OnComplete(() =>
                {
                    Buttons[1].transform.DOMoveX(0, 1).OnComplete(CreateGame);
                });
            }
        }
    }

    /// <summary>
    /// MainObject is activated only after the InOutBack slide ends, so it never appears mid-slide.
    /// </summary>
    void CreateGame()
    {
        mainCadru.transform.DOMoveX(19.07f, 1).SetEase(Ease.InOutBack).OnComplete((() =>
        {
            MainObject.SetActive(true);
        }));
        
    }

}
