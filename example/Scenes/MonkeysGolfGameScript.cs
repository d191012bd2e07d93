// Scene of MonkeysGolfGameScript: the easy/hard chooser (GolfGameManager) and the game, hidden until chosen:
// four golf balls (ball1 ... ball4, each showing a digit) resting on the ground, the club, and two pits to the
// right, each with its mask and a monkey hidden below it that rises showing a number.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void MonkeysGolfGameScript()
        {
            string[] digits = new string[10];
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner poof = Effect("poof", prefabs, "dust", 1f);

            GameObject main = Obj("game");
            MonkeysGolfGameScript game = main.AddComponent<MonkeysGolfGameScript>();
            main.SetActive(false);
            game.ToAsk = 3;
            game.lifeHUD = Lives();
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.pokFX = Clip("pok", 0.2f);
            game.poofFX = poof;
            game.moveValue = 2f;
            game.delay = 0.5f;
            game.rotIndex = 60f;
            game.xValue = 1f;
            game.yValue = 0.5f;
            game.power = 3f;
            game.duration = 1f;
            game.thisDelay = 0.5f;
            game.GolfCross = Shown("club", main, -8, -1);

            // The ground runs under the balls only; the pits lie beyond it. Four balls: the easy range 0 to 4 holds
            // one number for the monkey and one for each ball.
            BoxCollider2D ground = Shown("ground", main, -3, -3.5f).AddComponent<BoxCollider2D>();
            ground.size = new Vector2(10, 1);
            game.GolfBalls = new GameObject[4];
            for (int i = 0; i < game.GolfBalls.Length; i++)
            {
                GameObject ball = Shown("ball" + (i + 1), main, -6 + 1.5f * i, -2.5f, "ball");
                ball.AddComponent<Rigidbody2D>().gravityScale = 0;
                ball.AddComponent<CircleCollider2D>();
                for (int d = 0; d < 10; d++) digits[d] = "digit " + d;
                GameObject seq = Obj("digits", ball);
                Frames(seq, digits);
                seq.AddComponent<ObjectSequence>();
                game.GolfBalls[i] = ball;
            }

            // Two pits; each monkey waits below its pit, with two looks, a number and a head.
            game.Pits = new GameObject[2];
            game.spriteMask = new GameObject[2];
            game.Monkeys = new ObjectSequence[2];
            for (int p = 0; p < 2; p++)
            {
                float x = 4 + 3 * p;
                game.Pits[p] = Shown("pit" + (p + 1), main, x, -3, "pit");
                game.spriteMask[p] = Obj("mask" + (p + 1), main, x, -3);
                game.spriteMask[p].SetActive(false);
                GameObject monkey = Obj("monkey" + (p + 1), null, x, -4.5f);
                foreach (GameObject look in Frames(monkey, "monkey a", "monkey b"))
                {
                    for (int d = 0; d < 10; d++) digits[d] = "number " + d;
                    GameObject number = Obj("number", look);
                    Frames(number, digits);
                    number.AddComponent<ObjectSequence>();
                    GameObject head = Obj("head", look);
                    Frames(head, "head idle", "head happy");
                    head.AddComponent<ObjectSequence>();
                }
                game.Monkeys[p] = monkey.AddComponent<ObjectSequence>();
                monkey.SetActive(false);
            }

            // The chooser: the frame with its two buttons slides away, then the game object is switched on.
            GameObject frame = Shown("frame");
            GolfGameManager chooser = Obj("chooser").AddComponent<GolfGameManager>();
            chooser.Buttons = new[] { Button("easy", frame, -3, 0), Button("hard", frame, 3, 0) };
            chooser.mainCadru = frame.transform;
            chooser.MainObject = main;
            game.manager = chooser;
        }
    }
}
