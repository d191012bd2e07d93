// Scene of AnimalRecognitionGame: the sonar waves to tap, then the main frame comes in with three
// animal slots (seven animals each, hidden) and the speaker that plays the animal's sound again.
using DG.Tweening;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void AnimalRecognitionGame()
        {
            // The three arrays match by index: Sounds[3] is the "quack" clip, 1.2 seconds long,
            // for "duck".
            string[] animals = { "cow", "dog", "cat", "duck", "pig", "sheep", "horse" };
            string[] calls = { "moo", "woof", "meow", "quack", "oink", "baa", "neigh" };
            float[] lengths = { 1.5f, 1f, 1f, 1.2f, 1.3f, 1.4f, 1.8f };

            GameObject prefabs = Prefabs();
            ParticleSystemCleaner effect = Effect("good effect", prefabs, "stars", 1f);

            AnimalRecognitionGame game = Obj("game").AddComponent<AnimalRecognitionGame>();
            game.goodFX = Clip("good", 1f);
            game.badFX = Clip("bad", 0.5f);
            game.forestFX = Clip("forest", 8f);
            game.Sounds = new AudioClip[animals.Length];
            for (int i = 0; i < animals.Length; i++) game.Sounds[i] = Clip(calls[i], lengths[i]);
            game.lifeHUD = Lives();
            game.ToAsk = 3;
            game.Yvalue = 1f;
            game.maxWait = 2f;
            game.gooEffect = effect;

            // The sonar waves: tapping them brings the main frame in.
            GameObject waves = Button("waves", null, 0, -3, "sonar");
            game.WaveTransform = waves;
            game.Waves = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // The waves stack 0.6 apart above the sonar, from 0.6 for wave1 to 2.4 for wave4,
                // and start fully transparent.
                game.Waves[i] = Shown("wave" + (i + 1), waves, 0, 0.6f * (i + 1), "sonar wave");
                game.Waves[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            }

            // The main frame, off screen to the left until the waves are tapped.
            GameObject main = Shown("main", null, -20, 1, "main frame");
            GameObject speaker = Button("speaker", main, 0, 3, "speaker");
            Obj("cone", speaker);
            for (int i = 1; i <= 2; i++)
                Shown("sound lines" + i, speaker, 0.5f * i, 0).AddComponent<Animator>().enabled = false;
            game.CadruSound = speaker;
            game.Animals = new ObjectSequence[3];
            for (int i = 0; i < 3; i++)
            {
                // The slots sit at x -4, 0 and 4 inside the main frame.
                GameObject slot = Obj("slot" + (i + 1), main, -4 + 4 * i, 0);
                foreach (string a in animals)
                {
                    GameObject animal = Button(a, slot);
                    animal.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                    // Each slot holds all seven animals, all transparent, with only the cow
                    // active.
                    animal.SetActive(a == animals[0]);
                }
                game.Animals[i] = slot.AddComponent<ObjectSequence>();
            }

            // Both tweens are paused and kept after they finish, so they can be played again by
            // id: "mainMove" brings the frame to x 0 and then calls DoCadruSound, and
            // "mainMoveOut" sends it to x 20 and then calls DoNext.
            main.transform.DOMoveX(0, 1f).SetId("mainMove").SetAutoKill(false).Pause().OnComplete(game.DoCadruSound);
            main.transform.DOMoveX(20, 1f).SetId("mainMoveOut").SetAutoKill(false).Pause().OnComplete(game.DoNext);
        }
    }
}
