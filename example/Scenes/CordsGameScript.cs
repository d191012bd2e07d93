// Scene of CordsGameScript: the easy/hard chooser (CordsGameManager) and the game, hidden until chosen: a board
// with a row of 6 cords (easy) and one of 11 (hard), cord1 ... cordN (only the chosen row is ever shown), the
// check and replay buttons, the lava, the voices saying 0 to 10, and the scene tween "LEVEL" that slides the
// board in and then lets the player check (DoActive).
using DG.Tweening;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void CordsGameScript()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner poof = Effect("poof", prefabs, "steam", 1f);

            GameObject main = Obj("game");
            CordsGameScript game = main.AddComponent<CordsGameScript>();
            main.SetActive(false);
            game.toAsk = 3;
            game.lifeHUD = Lives();
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.clickFX = Clip("click", 0.2f);
            game.voices = new AudioClip[11];
            for (int i = 0; i < game.voices.Length; i++) game.voices[i] = Clip("say " + i, 1.2f);
            game.CordSprite = new[] { new Sprite { name = "red cord" }, new Sprite { name = "blue cord" } };
            game.spufFX = poof;
            game.CheckBtn = Button("check", main, 6, -4);
            game.ReloadBtn = Button("replay", main, -6, -4);
            game.Lava = Shown("lava", main, 0, -8);
            game.point = Obj("point").transform;

            // The board waits off to the right; "LEVEL" slides it in for each question.
            GameObject board = Obj("board", main, 20, 0);
            game.thisTransform = board.transform;
            GameObject levels = Obj("levels", board);
            int[] counts = { 6, 11 };
            for (int r = 0; r < counts.Length; r++)
            {
                GameObject row = Obj(r == 0 ? "row easy" : "row hard", levels);
                row.SetActive(r == 0);
                for (int i = 0; i < counts[r]; i++)
                {
                    GameObject cord = Button("cord" + (i + 1), row, 1.2f * (i - (counts[r] - 1) / 2f), 0, "red cord");
                    cord.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.4f);
                }
            }
            board.transform.DOMoveX(0, 1f).SetId("LEVEL").SetAutoKill(false).Pause().OnComplete(game.DoActive);

            // The chooser: the frame with its two buttons slides away, then the game object is switched on.
            GameObject frame = Shown("frame");
            CordsGameManager chooser = Obj("chooser").AddComponent<CordsGameManager>();
            chooser.Buttons = new[] { Button("easy", frame, -3, 0), Button("hard", frame, 3, 0) };
            chooser.mainCadru = frame.transform;
            chooser.MainObject = main;
            chooser.mainLevel = levels.AddComponent<ObjectSequence>();
            game.manager = chooser;
        }
    }
}
