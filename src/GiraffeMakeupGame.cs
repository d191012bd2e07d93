/*
 * Runs a giraffe dress-up screen: clicking a category icon slides a panel of item holders in, and
 * clicking a holder turns on the matching giraffe layer and sets its frame. Each holder's outer
 * sequence is switched to the chosen category, and its inner sequence is set to the holder's own
 * position, so holder i always stands for variant i. canClick blocks input while a panel tween
 * runs, and isShowing becomes true only after the show tween ends. The win button responds only
 * after at least one item has been placed.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class GiraffeMakeupGame : MainGameScript
{
    public AudioClip clickFX;
    public ObjectSequence[] giraffeObjects;
    public GameObject[] icons;
    public Transform mainIemsHolder;
    public ObjectSequence[] itemHolders;
    public GameObject winButton;

    /// <summary>
    /// Set false at the start of each panel tween and back to true in its completion callback, so
    /// clicks during the 0.5 s slide are ignored.
    /// </summary>
    private bool canClick = true;
    /// <summary>
    /// True only between the end of the show tween and the start of a hide, so item clicks during a
    /// slide do nothing.
    /// </summary>
    private bool isShowing;
    private const float HIDDEN_X = 11.15f;
    private const float VISIBLE_X = 8.11f;
    /// <summary>
    /// Gates doWin: the win button does nothing until one item has been put on the giraffe.
    /// </summary>
    private bool isClickedAtLeastOnce;
    private SoundManager sManager;
    private SoundClip clickFXClip;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        clickFXClip = sManager.addSound(clickFX, "SFX");
        
        foreach (var anim in giraffeObjects)
        {
            anim.gameObject.SetActive(false);
        }

        foreach (var icon in icons)
        {
            icon.AddComponent<MouseEventSystem>().MouseEvent += iconClick;
        }

        foreach (var holder in itemHolders)
        {
             holder.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += itemClick;
        }

        winButton.AddComponent<MouseEventSystem>().MouseEvent += doWin;
    }

    void doWin(GameObject target, MouseEventType type)
    {
        // Returns before looking at the event type, so even a DOWN on the win button is ignored
        // until an item has been placed.
        if (!isClickedAtLeastOnce)
            return;
        
        if (type == MouseEventType.DOWN && !gameIsDead)
        {
            Debug.Log("end game");
            die(1);
        }
    }

    /// <summary>
    /// The holder's CurrentChildIndex is the open category (set in iconClick), and its inner
    /// sequence index is the variant (the holder's position).
    /// </summary>
    void itemClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick && isShowing)
        {
            sManager.Play(clickFXClip);
            giraffeObjects[(int)target.CurrentChildIndex].gameObject.SetActive(true);
            // For example, in category 2, clicking the third holder activates giraffeObjects[2]
            // and shows its frame 2.
            giraffeObjects[(int)target.CurrentChildIndex].setCurrentChildIndex(target.CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex);
            doHighLight((int)target.CurrentChildIndex);
            if (!isClickedAtLeastOnce)
                isClickedAtLeastOnce = true;
        }
    }

    /// <summary>
    /// Resets every holder to white, then marks the one whose variant the giraffe's layer for this
    /// category currently shows.
    /// </summary>
    void doHighLight(int itemCat)
    {
        var isActive = giraffeObjects[itemCat].gameObject.activeSelf;
        // Plain white at 40% alpha, so the marked holder looks faded rather than recoloured.
        Color highlightC = new Color(1f,1f,1f,.4f);
        for (int i = 0; i < itemHolders.Length; i++)
        {
            var objSp = itemHolders[i].CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>();
            objSp.color = Color.white;
            // Nothing is marked while that giraffe layer is still inactive, such as right after a
            // category is opened before anything is chosen.
            if (isActive && i == giraffeObjects[itemCat].CurrentChildIndex)
                objSp.color = highlightC;
        }
    }

    /// <summary>
    /// An icon with no parent is still in the side bar and opens its category. An icon already
    /// parented to the panel closes it.
    /// </summary>
    void iconClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.DOWN && canClick)
        {
            sManager.Play(clickFXClip);
            if (target.transform.parent == null)
            {
                int index = System.Array.IndexOf(icons, target);
                int i = 0;
                foreach (var holder in itemHolders)
                {
                    // Points every holder at the clicked icon's category. If the icon is not in
                    // the icons array, IndexOf gives -1.
                    holder.setCurrentChildIndex(index);
                    holder.CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(i);
                    i++;
                }
                
                // Parenting the icon to the panel makes it slide along with the panel, and it
                // marks the icon as the open one for the next click.
                target.transform.parent = mainIemsHolder;
                canClick = false;
                mainIemsHolder.transform.DOMoveX(VISIBLE_X, 0.5f).SetEase(Ease.OutBounce)
                    .OnComplete(doneShowTween);

                doHighLight(index);
            }
            else
            {
                // Reached when the clicked icon is the one riding on the panel.
                doHide();
            }
        }
    }

    /// <summary>
    /// Runs when the show slide ends: hides the other icons, which are still unparented, and only
    /// then allows item clicks.
    /// </summary>
    void doneShowTween()
    {
        canClick = true;
        foreach (var go in icons)
        {
            // Only the icon that was parented to the panel stays visible.
            if (go.transform.parent == null)
                go.SetActive(false);
        }
        isShowing = true;
    }

    /// <summary>
    /// Shows the side-bar icons again at once, while the panel slides back out to HIDDEN_X.
    /// </summary>
    void doHide()
    {
        isShowing = false;
        canClick = false;
        foreach (var go in icons)
        {
            if (go.transform.parent == null)
                go.SetActive(true);
        }
        mainIemsHolder.transform.DOMoveX(HIDDEN_X, 0.5f).SetEase(Ease.OutBounce).OnComplete(doneHideTween);
    }

    /// <summary>
    /// Unparents every icon after the slide, so any icon can open its category again.
    /// </summary>
    void doneHideTween()
    {
        canClick = true;
        foreach (var go in icons)
        {
            go.transform.parent = null;
        }
    }
}
