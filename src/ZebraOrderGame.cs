/*
 * Pairs six animals with matching targets. Start shuffles the spawn points, spawns the first six
 * prefabs at them and hooks clicks on animals and targets. Each click handler toggles a single
 * highlighted selection and calls checkPair, which acts once both an animal and a target are
 * chosen. Matching indices hide the animal and show its in-place animal; a mismatch costs a life.
 * Selections reset after each pair, and die(1) ends the game once every in-place animal is active.
 */
using System.Collections.Generic;
using EduUtils.Common;
using EduUtils.Events;
using EduUtils.ExceptionHandler;
using EduUtils.Interface;
using EduUtils.Sound;
using UnityEngine;

public class ZebraOrderGame : MainGameScript
{
    public LifeHUD lifeHUD;

    public AudioClip goodFX, badFX, clickFX;
    
    // array orders: zebraL zebraS gemeniL gemeniS zebraD gemeniD
    public ZebraOrderObject[] animalPrefabs, targets;
    public Transform[] spawnPoints;
    public GameObject[] inPlaceAnimals;

    List<ZebraOrderObject> animals = new List<ZebraOrderObject>();
    ZebraOrderObject selectedAnimal;
    ZebraOrderObject selectedTarget;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip clickFXClip;

    bool canClick = true;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        ArrayUtils.randomize<Transform>(ref spawnPoints);

        // Needs at least six prefabs and six spawn points; shuffling first gives each animal a
        // random spot.
        for (int i = 0; i < 6; i++)
        {
            ZebraOrderObject newAnimal = Instantiate(animalPrefabs[i]);
            newAnimal.transform.position = spawnPoints[i].position;
            newAnimal.gameObject.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(DoAnimalClick);
            animals.Add(newAnimal);
        }


        foreach (var target in targets)
        {
            target.gameObject.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(DoTargetClick);
        }
    }
    
    void DoAnimalClick(GameObject targetGameObject, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK || canClick == false) return;
        
        ZebraOrderObject target = targetGameObject.GetComponent<ZebraOrderObject>();
        // All highlights are cleared before the new choice, so at most one animal shows as
        // selected; clicking the selected one again deselects it.
        foreach(ZebraOrderObject o in animals)
        {
            o.selected.SetActive(false);
        }

        sManager.Play(clickFXClip);
        if (target == selectedAnimal)
        {
            selectedAnimal = null;
        }
        else
        {
            selectedAnimal = target;
            selectedAnimal.selected.SetActive(true);
        }

        checkPair();

    }

    void DoTargetClick(GameObject targetGameObject, MouseEventType type)
    {
        if (type != MouseEventType.MOUSE_CLICK || canClick == false) return;
        
        ZebraOrderObject target = targetGameObject.GetComponent<ZebraOrderObject>();

        // Target 5 stays visible after its match, so clicks on it are ignored once its in-place
        // animal shows.
        if (target.index == 5 && inPlaceAnimals[5].activeSelf) return;

        foreach (var t in targets)
        {
            t.selected.SetActive(false);
        }

        sManager.Play(clickFXClip);
        if (target == selectedTarget)
        {
            selectedTarget = null;
        }
        else
        {
            selectedTarget = target;
            selectedTarget.selected.SetActive(true);
        }

        checkPair();
    }

    void checkPair()
    {
        if (selectedAnimal == null || selectedTarget == null) return;

        if (selectedTarget.index == selectedAnimal.index)
        {
            sManager.Play(goodFXClip);
            // Targets below index 5 are hidden on a match; target 5 remains.
            if (selectedTarget.index < 5)
            {
                selectedTarget.gameObject.SetActive(false);
            }
            selectedAnimal.gameObject.SetActive(false);
            // inPlaceAnimals is indexed by the shared index, so it needs an entry for every index
            // in use.
            inPlaceAnimals[selectedTarget.index].SetActive(true);

        }
        else
        {
            Debug.Log("bad pair");

            sManager.Play(badFXClip);
            if (lifeHUD.decreaseLifes() <= 0)
            {
                canClick = false;
                Debug.Log("END GAME BAD!");
                die(0);
                return;
            }
        }

        selectedAnimal.selected.SetActive(false);
        selectedTarget.selected.SetActive(false);

        selectedTarget = null;
        selectedAnimal = null;

        bool good = true;

        foreach(GameObject go in inPlaceAnimals)
        {
            if (go.activeSelf == false)
            {
                good = false;
                break;
            }
        }

        if (good == true)
        {
            canClick = false;
            Debug.Log("end game good!");
            die(1);

        };


    }
}
