// Scene of JumpyHipoGame: platforms on the ground layer (8), each with a "Respawn" child, the end
// platform, four stars to collect (the last above the last gap), the hippo with its feet and head,
// the on-screen up arrow.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void JumpyHipoGame()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner effect = Effect("star effect", prefabs, "sparkles", 0.5f);

            // Platform tops: -2, -1, -2 and the end platform at -1; gaps of 3 between them.
            GameObject Platform(string name, float left, float right, float top)
            {
                GameObject p = Ground(name, left, right, top, 1, "platform");
                // The x offset subtracts the platform midpoint (left + right) / 2, so measured
                // from that midpoint the respawn point sits 1.5 in from the left edge and 1.5 up;
                // for platform1 (-9..-1) that is -9 + 1.5 - (-5) = -2.5.
                Obj("Respawn", p, left + 1.5f - (left + right) / 2, 1.5f);
                return p;
            }
            Platform("platform1", -9, -1, -2);
            Platform("platform2", 2, 9, -1);
            Platform("platform3", 12, 18, -2);
            // Only the end platform is kept, for the game's endPlatform.
            GameObject end = Platform("end", 21, 27, -1);

            // Rows of x, y. The first three stars float 0.5 above their platform tops (-2, -1,
            // -2); the fourth, at x 19.5 between 18 and 21, hangs at 1.2, well above any top.
            float[,] stars = { { -4, -1.5f }, { 5.5f, -0.5f }, { 15, -1.5f }, { 19.5f, 1.2f } };
            for (int i = 0; i < 4; i++)
            {
                Collectable("star" + (i + 1), stars[i, 0], stars[i, 1], "star");
            }

            // The hippo starts on platform1 at x -7, the same x as the spawn point made below.
            GameObject hippo = Shown("hippo", null, -7, -1.5f);
            hippo.AddComponent<BoxCollider2D>();
            HipoPlatformControler character = hippo.AddComponent<HipoPlatformControler>();
            character.rBody = hippo.AddComponent<Rigidbody2D>();
            character.sRenderer = hippo.GetComponent<SpriteRenderer>();
            character.anim = hippo.AddComponent<Animator>();
            character.anim.clips = new[]
            {
                new AnimationClip { name = "idle_hipo", length = 1f },
                new AnimationClip { name = "running_hipo", length = 0.5f },
                new AnimationClip { name = "jumping_hipo", length = 0.8f },
            };
            // Feet and head points sit 0.5 below and above the hippo's centre.
            character.feet = Obj("feet", hippo, 0, -0.5f).transform;
            character.head = Obj("head", hippo, 0, 0.5f).transform;
            character.moveSpeed = 5f;
            // Layers become bit masks: 1 << n sets only bit n, so the ground mask matches just the
            // platforms' layer.
            character.groundLayer = 1 << GroundLayer;
            character.breakableLayer = 1 << 9;
            character.enemyLayer = 1 << 10;
            character.upArrow = Button("up", null, 0, 6, "up arrow");

            JumpyHipoGame game = Obj("game").AddComponent<JumpyHipoGame>();
            // The game and the controller share this one character.
            game.character = character;
            game.originalSpawn = Obj("spawn", null, -7, 0).transform;
            game.endPlatform = end.transform;
            game.goodEffect = effect;
            game.goodFX = Clip("good");
            game.jumpFX = Clip("jump", 0.3f);
            game.badFX = Clip("bad");
            game.lifeHUD = Lives();
        }
    }
}
