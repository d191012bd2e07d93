/*
 * Runs a one-time choice between two difficulty buttons before the main game starts. Start hooks
 * SelectDifficulty to a mouse event on each button; the first press stores the level number and
 * index range, switches LevelSequence to the matching child, fades out the other button and slides
 * the chosen one to x = 0. CreateGame then slides this object to x = 20 and activates mainScript,
 * about five seconds after the press (1 s delay, 1 s fade, 1 s move, 1 s delay, 1 s move).
 */
using EduUtils.Events;
using EduUtils.Visual;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GiraffeGameManager : MonoBehaviour
{
    public GameObject mainScript;

    public ObjectSequence LevelSequence;

    private bool canClick = true;

    public int minIndex;
    public int maxIndex;
    public GameObject[] Buttons;

    public int SelectedlevelIndex;
    // Start is called before the first frame update
    void Start()
    {
        foreach(GameObject g in Buttons)
        {
            g.GetOrAddComponent<MouseEventSystem>().MouseEvent += SelectDifficulty;
        }
    }

    private void SelectDifficulty(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN)
        {
            if(canClick)
            {
                // Any index other than 0, including -1 for a target not found in Buttons, falls
                // through to the second-button branch.
                int index = Array.IndexOf(Buttons, target);

                // canClick is never set back to true here, so only the first press on either
                // button has any effect.
                canClick = false;
                if (index == 0)
                {
                    SelectedlevelIndex = 1;
                    minIndex = 0;
                    maxIndex = 1;
                    LevelSequence.setCurrentChildIndex(0);

                    Buttons[1].GetComponent<SpriteRenderer>().DOFade(0, 1f).SetDelay(1f).OnComplete(()=> {
                        Buttons[0].transform.DOMoveX(0, 1f).OnComplete(()=> {
                            CreateGame();
                        });                        
                    });
                }
                else
                {
                    SelectedlevelIndex = 2;
                    minIndex = 0;
                    maxIndex = 5;
                    LevelSequence.setCurrentChildIndex(1);

                    Buttons[0].GetComponent<SpriteRenderer>().DOFade(0, 1f).SetDelay(1f).OnComplete(()=> {
                        Buttons[1].transform.DOMoveX(0, 1f).OnComplete(()=> {
                            CreateGame();
                        });
                    });
                }
               
            }
        }
    }

    private void CreateGame()
    {        
        transform.DOMoveX(20, 1f).SetDelay(1f).OnComplete(()=> {

            mainScript.gameObject.SetActive(true);

        });
    }
  
}
