// Scene of MakeZebrasHappy: eight zebras, each under a hidden place, with a smiling frame and two sad ones.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void MakeZebrasHappy()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner effect = Effect("good effect", prefabs, "sparkles", 1f);

            MakeZebrasHappy game = Obj("game").AddComponent<MakeZebrasHappy>();
            // Six to show, out of the eight zebras built below.
            game.zebrasToShow = 6;
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.goodEffectPrefab = effect;
            game.lifeHUD = Lives();
            game.zebras = new ObjectSequence[8];
            for (int i = 0; i < 8; i++)
            {
                // Places run 2 apart from x -7 to 7: place1 at -7, place8 at -7 + 14 = 7.
                GameObject place = Obj("place" + (i + 1), null, -7 + 2 * i, 0);
                // Each place starts hidden, taking its zebra with it.
                place.SetActive(false);
                GameObject zebra = Button("zebra" + (i + 1), place);
                // Only the zebra's frames draw; its own sprite is off.
                zebra.GetComponent<SpriteRenderer>().enabled = false;
                // Frame 0 is the smiling one, frames 1 and 2 the sad ones.
                Frames(zebra, "smiling", "sad", "crying");
                game.zebras[i] = zebra.AddComponent<ObjectSequence>();
            }
        }
    }
}
