// Scene of BallonArrowDestroyerGame: the easy/hard chooser (LevelManager), ten balloons on strings below the
// screen, each with six colour frames (red1 ... purple10, clickable) and six popped frames, the arrow, the bear,
// the number and the colour asked.
using DG.Tweening;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void BallonArrowDestroyerGame()
        {
            string[] colours = { "red", "blue", "green", "yellow", "orange", "purple" };
            GameObject prefabs = Prefabs();

            BallonArrowDestroyerGame game = Obj("game").AddComponent<BallonArrowDestroyerGame>();
            game.ToAsk = 3;
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.lifeHUD = Lives();
            game.flyDuration = 0.5f;
            game.flyStyle = Ease.Linear;
            game.Yindex = 0.5f;
            game.duration = 1f;
            game.style = Ease.OutBack;
            game.returnStyle = Ease.InQuad;

            // One poof a colour, picked by the popped balloon's colour index.
            game.poofFX = new ParticleSystemCleaner[colours.Length];
            for (int c = 0; c < colours.Length; c++)
            {
                game.poofFX[c] = Effect("poof " + colours[c], prefabs, "confetti", 1f);
            }

            game.Arrow = Shown("arrow", null, 0, -4);
            GameObject bear = Obj("bear", null, -7, -3);
            Frames(bear, "bear idle", "bear happy", "bear sad");
            game.Urs = bear.AddComponent<ObjectSequence>();

            // The count to pop, 0 to 9, scaled in by putQ; the colour asked.
            GameObject number = Obj("number", null, 6, -3);
            number.transform.localScale = Vector3.zero;
            Frames(number, "number 0", "number 1", "number 2", "number 3", "number 4", "number 5", "number 6", "number 7", "number 8", "number 9");
            game.NumberSequence = number.AddComponent<ObjectSequence>();
            GameObject spots = Obj("colour", null, 7, -3);
            string[] spotNames = new string[colours.Length];
            for (int c = 0; c < colours.Length; c++) spotNames[c] = "colour " + colours[c];
            Frames(spots, spotNames);
            game.ColorSpots = spots.AddComponent<ObjectSequence>();

            // Ten balloons (the hard level asks for up to nine good ones), waiting below the screen; putQ raises
            // each to its height.
            game.BallonParent = Obj("balloons");
            game.hangingBalloons = new GameObject[10];
            game.BallonPositionValue = new float[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject b = Shown("balloon" + (i + 1), game.BallonParent, -6.75f + 1.5f * i, -8, "string");
                GameObject colour = Obj("colours", b);
                GameObject popped = Obj("popped", b);
                string[] frames = new string[colours.Length], pops = new string[colours.Length];
                for (int c = 0; c < colours.Length; c++)
                {
                    frames[c] = colours[c] + (i + 1);
                    pops[c] = "popped " + colours[c];
                }
                foreach (GameObject f in Frames(colour, frames)) f.AddComponent<PolygonCollider2D>();
                Frames(popped, pops);
                colour.AddComponent<ObjectSequence>();
                popped.AddComponent<ObjectSequence>();
                game.hangingBalloons[i] = b;
                game.BallonPositionValue[i] = i % 2 == 0 ? 2.5f : 1f;
            }

            // The chooser: the frame with its two buttons slides away, then LevelManager calls putQ.
            GameObject frame = Shown("frame");
            LevelManager chooser = Obj("chooser").AddComponent<LevelManager>();
            chooser.Buttons = new[] { Button("easy", frame, -3, 0), Button("hard", frame, 3, 0) };
            chooser.mainCadru = frame.transform;
            chooser.MainObject = game.gameObject;
            game.gameManager = chooser;
        }
    }
}
