// Scene of FollowsTheMonkeyTraces: a trail (backgrounds and footprints) under a black screen that fades out, and three
// arrows in the order of the footprint frames: left, up, right.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void FollowsTheMonkeyTraces()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner effect = Effect("click effect", prefabs, "stars", 0.5f);

            FollowsTheMonkeyTraces game = Obj("game").AddComponent<FollowsTheMonkeyTraces>();
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.ClickFxEffect = effect;
            game.lifeHUD = Lives();
            game.ToAsk = 5;

            GameObject trail = Obj("trail");
            game.ThisBg = trail.transform;
            GameObject backgrounds = Obj("backgrounds", trail);
            Frames(backgrounds, "jungle", "river", "clearing", "bamboo", "rocks", "waterfall");
            game.Background = backgrounds.AddComponent<ObjectSequence>();
            GameObject foots = Obj("footprints", trail, 0, -1);
            // Frame i matches arrow i: the trail slides right (left), down (up) or left (right) on a good pick.
            Frames(foots, "footprints left", "footprints up", "footprints right");
            game.Foots = foots.AddComponent<ObjectSequence>();

            game.Arrows = new GameObject[]
            {
                Button("left", null, -4, -4, "arrow left"),
                Button("up", null, 0, -3, "arrow up"),
                Button("right", null, 4, -4, "arrow right"),
            };
            // Opaque at first: the game fades it out before each stage and in after a good pick.
            game.blackScreenBg = Shown("black", null, 0, 0, "black screen");
        }
    }
}
