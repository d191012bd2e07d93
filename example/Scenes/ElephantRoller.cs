// Scene of ElephantRoller: the elephant rolls on its wheels while the scenery scrolls past; bees fly at
// it from the right, and a click anywhere sends its aura there.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds ElephantRoller's objects. The bee and both effects sit under the inactive prefabs
        /// root, so they stay hidden and serve only as templates for copies.
        /// </summary>
        public static void ElephantRoller()
        {
            // A camera tagged MainCamera, placed at z -10 in front of the objects at z 0.
            MainCamera();
            GameObject prefabs = Prefabs();
            GameObject bee = Shown("bee", prefabs);
            // The bee carries the tag "bee" and a trigger circle of radius 0.4. Its kinematic
            // Rigidbody2D lets Unity report trigger contacts without gravity moving it.
            bee.tag = "bee";
            CircleCollider2D sting = bee.AddComponent<CircleCollider2D>();
            sting.isTrigger = true;
            sting.radius = 0.4f;
            bee.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            ParticleSystemCleaner stars = Effect("stars", prefabs, "sparkles", 1f);
            ParticleSystemCleaner poof = Effect("poof", prefabs, "smoke", 0.5f);

            ElephantRoller game = Obj("game").AddComponent<ElephantRoller>();
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.auraFX = Clip("aura");
            game.goodEffectPrefab = stars;
            game.poofEffectPrefab = poof;
            game.lifeHUD = Lives(-7, 4.5f);
            // Three hearts, 0.6 apart under the lives object, one for each of the three lives that
            // Lives sets.
            for (int i = 0; i < 3; i++) Shown("heart", game.lifeHUD.gameObject, i * 0.6f);

            // The scenery: far hills, the road the elephant rolls on (its end ends the round), the forest.
            game.backBgTransform = Shown("hills", null, 0, 2).transform;
            game.backBgEndX = -3.76f;
            game.bg = Shown("road", null, 0, -3).transform;
            game.bgMoveTime = 15f;
            game.bgEndX = -40f;
            game.forest = Shown("forest", null, 0, 0).transform;
            game.forestMoveTime = 30f;
            game.forestEndX = 20f;

            game.beePrefab = bee;
            // Three spawn points to the right at x 8, on rows y 3, 0 and -3.
            game.beeSpawnPoints = new[]
            {
                Obj("hive1", null, 8, 3).transform, Obj("hive2", null, 8, 0).transform, Obj("hive3", null, 8, -3).transform
            };
            game.beeSpawnTime = 2.5f;
            game.beeMoveSpeed = 2f;
            game.auraMoveSpeed = 1f;
            game.shootRechargeTime = 2f;

            GameObject roller = Obj("roller", null, -5, -1);
            GameObject elephant = Obj("elephant", roller);
            // The 3 by 2.5 box sits on the elephant object itself, so it stays in place whichever
            // frame child is shown.
            elephant.AddComponent<BoxCollider2D>().size = new Vector2(3, 2.5f);
            // The calm frame starts shown and the blowing and hurt frames hidden, in that order in
            // the sequence.
            Frames(elephant, "calm elephant", "blowing elephant", "hurt elephant");
            game.elephantSequence = elephant.AddComponent<ObjectSequence>();
            // The leg and both wheels are children of the roller, so moving the roller carries
            // them with it.
            game.elephantLegController = Shown("leg", roller, 0.5f, -1).AddComponent<ElephantLegController>();
            game.elephantWheelControllers = new[]
            {
                Shown("wheel", roller, -1, -1.5f).AddComponent<ElephantWheelController>(),
                Shown("wheel", roller, 1, -1.5f).AddComponent<ElephantWheelController>()
            };

            // The aura starts just right of the roller, shrunk to zero scale and inactive. Its
            // trigger radius of 1 scales with its transform.
            game.aura = Shown("aura", null, -3.5f, -0.5f);
            CircleCollider2D glow = game.aura.AddComponent<CircleCollider2D>();
            glow.isTrigger = true;
            glow.radius = 1f;
            game.aura.transform.localScale = Vector3.zero;
            game.aura.SetActive(false);

            // The charge bar stands at the top left, near the lives.
            game.shootProgressBar = Shown("shootbar", null, -7, 3.5f, "charge bar").transform;
        }
    }
}
