// Scene of AwakensTheJackalsScript: the megaphone swinging at the bottom with its ten sound waves, the power
// bar, the sonar hint and three sleeping jackals where the waves reach.
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void AwakensTheJackalsScript()
        {
            AwakensTheJackalsScript game = Obj("game").AddComponent<AwakensTheJackalsScript>();
            game.clickFX = Clip("click", 0.2f);
            game.whistleFX = Clip("whistle", 6f);
            game.values = new RotValues { max = new Vector3(0, 0, 40), min = new Vector3(0, 0, -40), duration = 1.5f, rotStyle = Ease.InOutSine };
            game.maxJackalsIndex = 3;

            // The megaphone at the bottom, pointing up at 0 degrees; its waves go out along its axis.
            GameObject megaphone = Button("megaphone", null, 0, -4);
            megaphone.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            game.Portavoce = megaphone;
            game.Waves = new GameObject[10];
            for (int i = 0; i < 10; i++)
            {
                GameObject wave = Shown("wave" + (i + 1), megaphone, 0, 1.2f + 0.8f * i, "sound wave");
                wave.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                BoxCollider2D box = wave.AddComponent<BoxCollider2D>();
                box.size = new Vector2(1.6f, 0.5f);
                box.isTrigger = true;
                wave.SetActive(false);
                game.Waves[i] = wave;
            }
            Shown("mouth", megaphone, 0, 1f, "megaphone mouth");

            // The power bar grows to the right from its left end; "bar end" marks how far it is filled.
            GameObject bar = Shown("bar", null, -6, -4, "power bar");
            bar.transform.localScale = new Vector3(0, 1, 1);
            Shown("bar end", bar, 1, 0);
            game.barr = bar;

            GameObject sonar = Obj("sonar", null, 0, -5.5f);
            Frames(sonar, "sonar1", "sonar2", "sonar3");
            game.SonorWaves = sonar.AddComponent<ObjectSequence>();

            // Jackals at angle a (degrees, left positive) and distance d from the megaphone.
            float[,] spots = { { 30, 3.6f }, { 0, 6f }, { -25, 7.6f } };
            for (int i = 0; i < 3; i++)
            {
                double a = spots[i, 0] * System.Math.PI / 180; float d = spots[i, 1];
                GameObject jackal = Obj("Sacali" + (i + 1), null, -d * (float)System.Math.Sin(a), -4 + d * (float)System.Math.Cos(a));
                jackal.AddComponent<PolygonCollider2D>().points = new[]
                {
                    new Vector2(-0.6f, -0.4f), new Vector2(0.6f, -0.4f), new Vector2(0.4f, 0.4f), new Vector2(-0.4f, 0.4f)
                };
                Frames(jackal, "asleep jackal", "awake jackal");
                jackal.AddComponent<ObjectSequence>();
            }
        }
    }
}
