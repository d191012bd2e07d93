// Scene of healTheGiraffe: a giraffe with eight hidden wounds (four to six open each game), each with a hidden
// bandage frame; the sponge, the cream tube (three frames) and the bandage wait at the bottom.
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void healTheGiraffe()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner effect = Effect("good effect", prefabs, "sparkles", 1f);
            GameObject cap = Shown("cap", prefabs, 0, 0, "cream blob");

            healTheGiraffe game = Obj("game").AddComponent<healTheGiraffe>();
            game.washFX = Clip("wash", 0.8f);
            game.cremeFX = Clip("cream", 0.6f);
            game.aidFX = Clip("bandage", 0.5f);
            game.clickFX = Clip("click", 0.2f);
            game.goodFX = Clip("good", 0.7f);
            game.goodEffectPrefab = effect;
            game.CreamCap = cap;
            game.CreamXpos = 0.8f;
            game.CreamYpos = 1.2f;
            game.CreamCapXvalue = 0.8f;
            game.CreamCapYValue = 1.2f;
            game.currentMouseTexture = new Texture2D(32, 32);

            GameObject giraffe = Shown("giraffe", null, 0, 1);
            game.Wound = Obj("wounds", giraffe);
            for (int i = 0; i < 8; i++)
            {
                // Column i % 4 and row i / 4 lay the eight wounds out four by two: the first
                // number runs -3, -1, 1, 3 and the second is 2 for the first four, then 0; for
                // example, wound6 (i = 5) gets -1 and 0.
                GameObject wound = Shown("wound" + (i + 1), game.Wound, -3 + 2 * (i % 4), 2 - 2 * (i / 4), "wound");
                // The collider is added before the wound is hidden, so every wound already carries
                // its 0.5-radius circle when the game turns it on.
                wound.AddComponent<CircleCollider2D>().radius = 0.5f;
                wound.SetActive(false);
                GameObject dressing = Obj("dressing", wound);
                // Frames hands back the frames it built, and the only one here, the plaster, is
                // hidden at once, so each wound starts without a dressing.
                Frames(dressing, "plaster")[0].SetActive(false);
                dressing.AddComponent<ObjectSequence>();
            }

            game.Sponge = Shown("sponge", null, -4, -4);
            game.Sponge.AddComponent<PolygonCollider2D>();
            GameObject cream = Obj("cream", null, 0, -4);
            cream.AddComponent<BoxCollider2D>();
            // The tube's frames are created in the order closed, pressed, squeezed, and the
            // ObjectSequence added next is the one the game reaches through CreamSequence.
            Frames(cream, "tube closed", "tube pressed", "tube squeezed");
            game.CreamSequence = cream.AddComponent<ObjectSequence>();
            GameObject bandage = Obj("bandage", null, 4, -4);
            bandage.AddComponent<BoxCollider2D>();
            // The bandage has a single plaster frame, and its sequence is what the game holds as
            // Bandage.
            Frames(bandage, "plaster");
            game.Bandage = bandage.AddComponent<ObjectSequence>();
        }
    }
}
