/*
 * Plays the boulder levels in order and keeps one live instance of the current level prefab. It
 * turns that level's LevelDone and DoSound events into level changes, sounds and lost lives.
 */
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using UnityEngine;

public class ExplodeBoldersLevelManager : MainGameScript {

    public LifeHUD lifeHUD;
    public AudioClip goodFX, badFX, boomFX;
    public ExplodeBolders[] levels;
    public int currentLevelIndex;

    SoundManager sManager;
    SoundClip goodFXClip;
    SoundClip badFXClip;
    SoundClip boomFXClip;


    ExplodeBolders currentLevel;

 
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        boomFXClip = sManager.addSound(boomFX, "SFX");

        showLevel();
    }    
    void showLevel()
    {
        
        if (currentLevel != null)
        {
            // The old instance is destroyed before the next one is made, so a retry of the same
            // index starts from a fresh copy.
            Destroy(currentLevel.gameObject);
            currentLevel = null;
        }

        currentLevel = Instantiate(levels[currentLevelIndex]);

        currentLevel.LevelDone += levelDone;
        currentLevel.DoSound += DoSound;

        currentLevel.gameObject.SetActive(true);

    }

    void levelDone(int index)
    {
        // A result of 1 advances the index; 0 keeps it, so the same level is rebuilt. With 3
        // levels, finishing index 2 makes the index 3, and the game ends with die(1).
        if (index == 1)
        {
            currentLevelIndex++;
        }

        if (currentLevelIndex < levels.Length)
        {
            showLevel();
        }
        else
        {
            Debug.Log("End game good!");
            die(1);
        }
    }

    void DoSound(int soundType)
    {
        if (soundType == 0)
        {
            sManager.Play(badFXClip);
            // A miss costs a life; at zero the level is flagged and its pending reload is
            // cancelled before die(0).
            if (lifeHUD.decreaseLifes() <= 0)
            {

                currentLevel.isEnd = true;
                currentLevel.StopInvokes();

                Debug.Log("END GAME BAD");
                die(0);
            }
        }
        else if (soundType == 1)
        {
            sManager.Play(goodFXClip);
        }
        else if (soundType == 2)
        {
            sManager.Play(boomFXClip);
        }



    }
}
