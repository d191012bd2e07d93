/*
 * Lets the player pick one of two level buttons: the choice sets minValue and the current child of
 * mainLevel, fades out the other button and slides the chosen one to x 0. CreateGame then moves
 * mainCadru and activates MainObject. CordsGameScript reads minValue and mainLevel's current child
 * in its Start.
 */
using DG.Tweening;
using EduUtils.Events;
using UnityEngine;

public class CordsGameManager : MonoBehaviour
{
    public GameObject[] Buttons;
    public Transform mainCadru;
    public GameObject MainObject;

    [ReadOnly] public int minValue;

    /// <summary>
    /// Cleared on the first accepted click and never set back, so any later choice is ignored.
    /// </summary>
    private bool canClick = true;

    private void Start()
    {
        foreach (var button in Buttons)
        {
            button.GetOrAddComponent<MouseEventSystem>().MouseEvent += ChooseLevel;
        }
    }

    private void ChooseLevel(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK) return;

        if (!canClick) return;
        var index = System.Array.IndexOf(Buttons, target);

        canClick = false;
        // Any index but 0, including -1 for a target not in Buttons, picks the second level.
        if (index == 0)
        {
            minValue = 2;

            mainLevel.setCurrentChildIndex(0);

            Buttons[1].GetComponent<SpriteRenderer>().DOFade(0f, 1f).OnComplete(() =>
            {
                Buttons[0].transform.DOMoveX(0f, 1f)
                    .OnComplete(CreateGame);
            });
        }
        else
        {
            minValue = 3;

            mainLevel.setCurrentChildIndex(1);

            Buttons[0].GetComponent<SpriteRenderer>().DOFade(0f, 1f).OnComplete(() =>
            {
                Buttons[1].transform.DOMoveX(0f, 1f)
                    .OnComplete(CreateGame);
            });
        }
    }

    private void CreateGame()
    {
        mainCadru.transform.DOMoveX(19.07f, 1f).SetEase(Ease.InOutBack).OnComplete(() => { MainObject.SetActive(true); });
    }

    public EduUtils.Visual.ObjectSequence mainLevel;
}
