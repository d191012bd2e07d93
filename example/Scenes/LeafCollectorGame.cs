// Scene of LeafCollectorGame: a long ground on the ground layer (8) with a gap at x 60..66, eight
// leaves to collect (one above the gap), the running poney with its feet, the camera following it
// with the up arrow on it, the parallax background and the progress bar.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void LeafCollectorGame()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner effect = Effect("leaf effect", prefabs, "sparkles", 0.5f);

            // Ground tops at y -3: x -10..60, then 66..260 (the finish is at x 240).
            float[,] grounds = { { -10, 60 }, { 66, 260 } };
            for (int i = 0; i < 2; i++)
            {
                Ground("ground" + (i + 1), grounds[i, 0], grounds[i, 1], -3, 2, "ground");
            }

            float[,] leaves = { { 20, -2.5f }, { 40, -2.5f }, { 63, 0.5f }, { 90, -2.5f }, { 130, -2.5f }, { 170, -2.5f }, { 200, -2.5f }, { 230, -2.5f } };
            for (int i = 0; i < leaves.GetLength(0); i++)
            {
                Collectable("leaf" + (i + 1), leaves[i, 0], leaves[i, 1], "leaf");
            }

            GameObject body = Shown("poney", null, 0, -2.5f);
            body.AddComponent<BoxCollider2D>();
            PoneyControler poney = body.AddComponent<PoneyControler>();
            poney.rBody = body.AddComponent<Rigidbody2D>();
            poney.anim = body.AddComponent<Animator>();
            poney.anim.clips = new[]
            {
                new AnimationClip { name = "runing_poney", length = 0.5f },
                new AnimationClip { name = "jumping_poney", length = 0.8f },
                new AnimationClip { name = "staying_poney", length = 1f },
            };
            poney.feet = Obj("feet", body, 0, -0.5f).transform;
            poney.groundLayers = 1 << GroundLayer;

            Camera cam = MainCamera(0, 0);
            FollowerCam follower = cam.gameObject.AddComponent<FollowerCam>();
            follower.target = body.transform;
            GameObject up = Button("up", cam.gameObject, 0, 0, "up arrow");
            up.transform.localPosition = new Vector3(7, 4, 10);

            LeafCollectorGame game = Obj("game").AddComponent<LeafCollectorGame>();
            game.poney = poney;
            game.fCamera = follower;
            game.upArrow = up;
            game.paralaxBg = Shown("background", cam.gameObject, 0, 0).transform;
            game.bar = Shown("bar", cam.gameObject, 0, 5, "progress").AddComponent<ScalingBar>();
            game.goodEffectPrefab = effect;
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.jumpFX = Clip("jump", 0.3f);
            game.lifeHUD = Lives();
        }
    }
}
