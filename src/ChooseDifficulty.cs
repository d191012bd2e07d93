/*
 * Lets the player pick one of two difficulty buttons, then animates the choice and opens the
 * matching level. Start subscribes every button to ChooseLevel. The first click hides the other
 * button and centres the chosen one, then CreateGame slides mainCadru aside before activating the
 * entry of levels at that index.
 */
using System;

using UnityEngine;

using DG.Tweening;

using EduUtils.Data;
using EduUtils.Events;
using EduUtils.Runtime;

public class ChooseDifficulty : MonoBehaviour
{
    public GameObject[] Buttons;
    public Transform mainCadru;
    public GameObject[] levels;

    private bool canClick = true;

    void Start()
    {
        foreach (GameObject tmpButton in Buttons)
        {
            tmpButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ChooseLevel;
        }
    }

    private void ChooseLevel(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_CLICK && canClick)
        {
            int levelIndex = Array.IndexOf(Buttons, target);  //0 pentru easy , 1 pentru hard

            // Cleared before the tweens start and never set back, so only the first click chooses
            // a level.
            canClick = false;

            // Any index other than 0 takes the second branch, so Buttons needs at least two
            // entries.
            if (levelIndex == 0)
            {
                Buttons[1].GetComponent<SpriteRenderer>().DOFade(0, 1f).SetDelay(1).OnComplete(() =>
                {
                    Buttons[0].transform.DOMoveX(0, 1f).OnComplete(()=> 
                    {
                        CreateGame(0);
                    });
                });
            }
            else
            {
                Buttons[0].GetComponent<SpriteRenderer>().DOFade(0, 1f).SetDelay(1).OnComplete(() =>
                {
                    Buttons[1].transform.DOMoveX(0, 1f).OnComplete(() => 
                    {
                        CreateGame(1);
                    });
                });
            }
        }
    }
    private void CreateGame(int levelIndex)
    {
        mainCadru.transform.DOMoveX(19.07f, 1f).SetEase(Ease.InOutBack).OnComplete(() =>
        {
            levels[levelIndex].SetActive(true);
        });
    }
}
