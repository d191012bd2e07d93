// Scene of ArrangesThePalmTrees: a ground holding six stages 38 units apart, each with an island (child 0) and its
// palms (child 1): four palms, each an ObjectSequence of four heights (tallest first) with LevelsManager. The ground
// slides left by 38 a stage, from -10 to -200, where the last stage ends the game.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void ArrangesThePalmTrees()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner effect = Effect("good effect", prefabs, "sparkles", 1f);

            ArrangesThePalmTrees game = Obj("game").AddComponent<ArrangesThePalmTrees>();
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.goodEffect = effect;
            game.Coconut = new Sprite { name = "coconut" };
            game.lifeHUD = Lives();
            // Taps wait for each stage's slide, the first one too.
            game.canClick = false;
            game.moveIndex = -10;
            game.moveDuration = 1.5f;

            // Stage s sits at local x 10 + 38 s, so it is at world x 0 when the ground is at -10 - 38 s.
            GameObject ground = Shown("ground", null, 28, -4);
            game.Ground = ground.transform;
            string[] heights = { "tallest palm", "tall palm", "short palm", "shortest palm" };
            game.PalmStages = new GameObject[6];
            for (int s = 0; s < 6; s++)
            {
                GameObject stage = game.PalmStages[s] = Obj("stage" + (s + 1), ground, 10 + 38 * s, 0);
                Shown("island", stage);
                GameObject palms = Obj("palms", stage);
                for (int p = 0; p < 4; p++)
                {
                    // Every height of a palm carries the palm's name: only the one shown is active.
                    GameObject palm = Obj("spot" + (s + 1) + "abcd"[p], palms, -6 + 4 * p, 1);
                    for (int h = 0; h < 4; h++)
                    {
                        GameObject frame = Shown("palm" + (s + 1) + "abcd"[p], palm, 0, 0, heights[h]);
                        float top = 5 - h;
                        frame.AddComponent<PolygonCollider2D>().points = new[]
                        {
                            new Vector2(-1, 0), new Vector2(1, 0), new Vector2(1, top), new Vector2(-1, top)
                        };
                        Shown("fruit", frame, 0, top, "dates");
                        Shown("leaves", frame, 0, top, "palm leaves");
                        frame.SetActive(h == 0);
                    }
                    palm.AddComponent<ObjectSequence>();
                    palm.AddComponent<LevelsManager>();
                }
            }
        }
    }
}
