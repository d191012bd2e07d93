/*
 * Runs one boulder round: the bomb box shows a child index, and the player must click the boulder
 * showing the same index. A right click raises the box and spawns a fragment and an explosion.
 * Once that explosion ends, the level either finishes with LevelDone(1) or lowers the box with a
 * new target. A wrong click explodes and, unless isEnd is set, raises LevelDone(0) two seconds
 * later. DoSound sends 0 for a miss, 1 for a finished good explosion and 2 for each accepted
 * click.
 */
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;
using EduUtils.GameUtil;
using EduUtils.Events;

public class ExplodeBolders : MonoBehaviour {

    public ParticleSystemCleaner goodEffectPrefab, explodeEffectPrefab;

    public GameObject bombFragmentPrefab;

    public ObjectSequence bomb;
    public Transform bombBox;
    public float bombBoxMoveSpeed = 0.5f;

    public ObjectSequence[] boulders;


   [HideInInspector]
   public  bool isEnd = false;


    public bool canClick = true;
    Randomizer rndBoulder, rndBoulderSequence;
    int currentBombIndex;
    float bombBoxInitialY;


    public event UnityEngine.Events.UnityAction<int> LevelDone;
    public event UnityEngine.Events.UnityAction<int> DoSound;

    void Start()
    {
        bombBoxInitialY = bombBox.position.y;
        // The box starts 2.5 units above its rest height, so the first PutQ can drop it into view.
        bombBox.position = new Vector3(bombBox.position.x, bombBox.position.y + 2.5f);

        rndBoulder = new Randomizer(boulders);

        foreach (ObjectSequence objs in boulders)
        {
            objs.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += BoulderClicked;
        }

        // Indexes come from the first boulder's child count, and the randomizer is reset whenever
        // it runs dry. With more boulders than children, some boulders repeat an index.
        rndBoulderSequence = new Randomizer(boulders[0].children);
        foreach (ObjectSequence objs in boulders)
        {
            if (!rndBoulderSequence.randomRule.hasNumbersLeft())
                rndBoulderSequence.randomRule.Reset();

            objs.setCurrentChildIndex(rndBoulderSequence.getRandom());
        }
        PutQ();

    }

    void BadExplosionEffectDone(ParticleSystemEvent target)
    {

        if(DoSound!=null)
        DoSound(0);
        if (!isEnd)
        Invoke("ReloadLevel", 2f);
    }

    public void StopInvokes()
    {
        CancelInvoke();
    }

    void ReloadLevel()
    {
        if (!isEnd)
        if (LevelDone != null)
            LevelDone(0);
    }

    void BoulderClicked(ObjectSequence target, MouseEventType type)
    {

        if (type == MouseEventType.MOUSE_BUTTON_RELEASED && canClick) {

            // Clicks stay blocked until PutQ's drop finishes; after a wrong click they stay
            // blocked until the level is replaced.
            canClick = false;
            target.gameObject.SetActive(false);

            if (DoSound != null)
                DoSound(2);

           
            if (target.CurrentChildIndex == bomb.CurrentChildIndex)
            {
          
                bombBox.DOMoveY(bombBoxInitialY + 2.5f, bombBoxMoveSpeed).SetEase(Ease.InQuad);
                Debug.Log("GOOD CLICK");
           
                     GameObject.Instantiate(bombFragmentPrefab, target.transform.position, Quaternion.identity).transform.parent = transform;
                GameObject.Instantiate(explodeEffectPrefab, target.transform.position, Quaternion.identity).ParticleSystemDone += ExplosionEffectDone;
            }
            else
            {
                Debug.Log("BAD CLICK");
                GameObject.Instantiate(explodeEffectPrefab, target.transform.position, Quaternion.identity).ParticleSystemDone += BadExplosionEffectDone;
            }
        }
    }
 
    void ExplosionEffectDone(ParticleSystemEvent target)
    {
        if (DoSound != null)
            DoSound(1);

        // The level ends once rndBoulder has nothing left to draw; otherwise PutQ sets the next
        // target.
        if (!rndBoulder.randomRule.hasNumbersLeft())
        {
            Debug.Log("END LEVEL");
            if (LevelDone != null)
                LevelDone(1);
            return;
        }

            PutQ();
    }
    
    void PutQ()
    {
        
        currentBombIndex = rndBoulder.getRandom();

        // The bomb copies the chosen boulder's child index, and BoulderClicked compares against
        // that index.
        bomb.setCurrentChildIndex((int)boulders[currentBombIndex].CurrentChildIndex);

        bombBox.DOMoveY(bombBoxInitialY, bombBoxMoveSpeed).SetEase(Ease.OutBack).OnComplete(delegate() {
            canClick = true;
        });

    }
}
