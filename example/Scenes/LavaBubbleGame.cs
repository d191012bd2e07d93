// Scene of LavaBubbleGame: bubbles rise from the lava and wander in the area between two corners;
// the bubble prefab shows its rank as one of three frames, with a ring when selected.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void LavaBubbleGame()
        {
            GameObject prefabs = Prefabs();
            GameObject bubble = Obj("bubble", prefabs);
            bubble.AddComponent<CircleCollider2D>().radius = 0.6f;
            Bubble b = bubble.AddComponent<Bubble>();
            GameObject ranks = Obj("ranks", bubble);
            Frames(ranks, "small bubble", "big bubble", "huge bubble");
            b.bRenderer = ranks.AddComponent<ObjectSequence>();
            b.selectionIndicator = Shown("ring", bubble);
            b.selectionIndicator.SetActive(false);

            Shown("lava", null, 0, -5.5f);
            LavaBubbleGame game = Obj("game").AddComponent<LavaBubbleGame>();
            game.goodFX = Clip("good");
            game.clickFX = Clip("click", 0.2f);
            game.bubblePrefab = b;
            game.spawnPoint = Obj("spawn", null, 0, -5).transform;
            game.topMin = Obj("topmin", null, -7, 4).transform;
            game.bottomMax = Obj("bottommax", null, 7, -2).transform;
            game.bubbleFlySpeed = 5f;
            game.spawnInterval = 1.5f;
            game.minimumRange = 1.5f;
            game.maxBubbles = 10;
            game.toCollect = 3;
            game.bar = Shown("bar", null, -7, 4.6f, "lava bar").AddComponent<ScalingBar>();
        }
    }
}
