// Scene of ExplodeBolders (the level manager): three level prefabs of 3, 4 and 5 boulders; each level has a bomb
// in its box showing one of five pictures, and boulders that carry the same five pictures.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the manager and three level prefabs. Everything a level uses, including the
        /// levels themselves, is under the inactive prefabs root.
        /// </summary>
        public static void ExplodeBolders()
        {
            string[] pictures = { "apple", "ball", "car", "duck", "star" };
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner good = Effect("good effect", prefabs, "sparkles", 1f);
            // Unlike Effect, the explosion's root shows its own sprite, and the blast particles
            // are its child.
            ParticleSystemCleaner boom = Shown("explosion", prefabs).AddComponent<ParticleSystemCleaner>();
            Particles("blast", boom.gameObject, 1f);
            // Fragments get a sprite and dust particles but no cleaner.
            GameObject fragments = Shown("fragments", prefabs);
            Particles("dust", fragments, 0.8f);

            ExplodeBoldersLevelManager game = Obj("game").AddComponent<ExplodeBoldersLevelManager>();
            game.goodFX = Clip("good", 0.6f);
            game.badFX = Clip("bad", 0.6f);
            game.boomFX = Clip("boom", 0.9f);
            game.lifeHUD = Lives();
            game.levels = new ExplodeBolders[3];
            for (int l = 0; l < 3; l++)
            {
                ExplodeBolders level = Obj("level" + (l + 1), prefabs).AddComponent<ExplodeBolders>();
                level.goodEffectPrefab = good;
                level.explodeEffectPrefab = boom;
                level.bombFragmentPrefab = fragments;
                level.bombBoxMoveSpeed = 0.5f;
                // The box sits at y 3, above the boulder row at y -2, and the bomb is its child.
                level.bombBox = Shown("box", level.gameObject, 0, 3).transform;
                GameObject bomb = Shown("bomb", level.bombBox.gameObject);
                Frames(bomb, pictures);
                level.bomb = bomb.AddComponent<ObjectSequence>();
                // Boulder count: level 0 has 3, level 1 has 4 and level 2 has 5.
                int n = 3 + l;
                level.boulders = new ObjectSequence[n];
                for (int i = 0; i < n; i++)
                {
                    // Boulders are 2.5 apart and centred on x 0. For n 4 the first x is -2.5 * 3 /
                    // 2 = -3.75, followed by -1.25, 1.25 and 3.75.
                    GameObject boulder = Button("boulder" + (i + 1), level.gameObject, -2.5f * (n - 1) / 2 + 2.5f * i, -2, "boulder");
                    // Each boulder holds all five pictures, with apple shown first.
                    Frames(boulder, pictures);
                    level.boulders[i] = boulder.AddComponent<ObjectSequence>();
                }
                game.levels[l] = level;
            }
        }
    }
}
