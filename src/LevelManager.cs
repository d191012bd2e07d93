/*
 * Difficulty picker: the first valid click sets range 2–5 for button 0 and 3–9 for any other
 * button, then turns clicks off so only one choice is taken. The other button fades out and the
 * chosen one slides to x 0. CreateGame then slides mainCadru to x 19.07 and calls putQ on
 * BallonArrowDestroyerGame to start the first question.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using EduUtils.Events;

public class LevelManager : MonoBehaviour
{
    bool canClick = true;
	public GameObject[] Buttons;
	public Transform mainCadru;

	public GameObject MainObject;
	[ReadOnly]
	public int minValue, maxValue;

	void Start()
	{
	    foreach (GameObject b in Buttons)
	    {
	        b.GetOrAddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(ChooseLevel);
	    }
	}

	void ChooseLevel(GameObject target, MouseEventType type)
	{
	    if (type != MouseEventType.MOUSE_CLICK || canClick == false) return;
	    
	    int index = System.Array.IndexOf(Buttons, target);
	    canClick = false;
	    if (index == 0)
	    {
	        minValue = 2;
	        maxValue = 5;

	        Buttons[1].GetComponent<SpriteRenderer>().DOFade(0, 1).OnComplete(() =>
	        {
	            Buttons[0].transform.DOMoveX(0, 0.5f).OnComplete(CreateGame);
	        });
	        return;
	    }

        minValue = 3;
		maxValue = 9;

		Buttons[0].GetComponent<SpriteRenderer>().DOFade(0, 1).OnComplete(() =>
				{
					Buttons[1].transform.DOMoveX(0, 0.5f).OnComplete(CreateGame);
					return;
				});
	}

	void CreateGame()
	{
        mainCadru.transform.DOMoveX(19.07f, 0.5f).SetEase(Ease.InOutBack).OnComplete(() =>
	    {
	        MainObject.GetComponent<BallonArrowDestroyerGame>().putQ();
	    });
	}
}
