// Scene of WashElephant: a dirty elephant on the right; on the left the four wash items (shampoo, shower, dryer,
// toothbrush) with their tools, the wash, eat and drink bars, four foods and three drinks.
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void WashElephant()
        {
            MainCamera();
            GameObject prefabs = Prefabs();
            // The effect is built by hand under the prefabs holder: a ParticleSystemCleaner with
            // sparkles particles.
            EduUtils.Visual.ParticleSystemCleaner effect = Obj("good effect", prefabs).AddComponent<EduUtils.Visual.ParticleSystemCleaner>();
            Particles("sparkles", effect.gameObject, 1f);
            // One grey marks the greyed things: wash items after the first, every food and drink,
            // and the eat and drink bar backs; the game gets it as greyColor too.
            Color grey = new Color(0.5f, 0.5f, 0.5f, 1f);

            WashElephant game = Obj("game").AddComponent<WashElephant>();
            game.greyColor = grey;
            game.goodFX = Clip("good", 0.7f);
            game.clickFX = Clip("click", 0.2f);
            game.shampooFX = Clip("squirt", 0.3f);
            game.showerFX = Clip("shower", 3f);
            game.dryerFX = Clip("dryer", 2f);
            game.brushFX = Clip("brushing", 1f);
            game.eatFX = Clip("munch", 0.8f);
            game.drinkFX = Clip("gulp", 0.8f);
            game.goodEffectPrefab = effect;
            game.shampooDropPrefab = Shown("shampoo drop", prefabs);
            game.waterDropPrefab = Shown("water drop", prefabs);

            GameObject body = Button("elephant", null, 5, 2);
            // The clickable area of the elephant is widened to 6 by 5.
            body.GetComponent<BoxCollider2D>().size = new Vector2(6, 5);
            game.elephantBody = body;
            Animator animator = body.AddComponent<Animator>();
            string[] states = { "idle_elefant", "washing_elefant", "eating_elefant", "drinking_elefant" };
            animator.clips = new AnimationClip[states.Length];
            // Four animator clips, one per state, each 1 long.
            for (int i = 0; i < states.Length; i++) animator.clips[i] = new AnimationClip { name = states[i], length = 1f };
            game.elephantAnimator = animator;
            game.wetHeadRenderer = Shown("wet head", body, -1, 2).GetComponent<SpriteRenderer>();
            game.wetBodyRenderer = Shown("wet body", body).GetComponent<SpriteRenderer>();
            // Both wet overlays start at alpha 0, so they are invisible until their colour
            // changes.
            game.wetHeadRenderer.color = game.wetBodyRenderer.color = new Color(1, 1, 1, 0);
            game.dirts = new SpriteRenderer[3];
            // Three dirt patches across the body at x -1.5, 0 and 1.5, just below its centre.
            for (int i = 0; i < 3; i++) game.dirts[i] = Shown("dirt" + (i + 1), body, -1.5f + 1.5f * i, -0.5f, "dirt").GetComponent<SpriteRenderer>();
            game.bubbleParticles = Particles("bubbles", body, 30f).gameObject;
            game.sparkleParticles = Particles("shine", body, 3f).gameObject;
            game.steamParticles = Particles("steam", body, 30f).gameObject;
            // All three particle objects start switched off.
            game.bubbleParticles.SetActive(false);
            game.sparkleParticles.SetActive(false);
            game.steamParticles.SetActive(false);

            string[] wash = { "shampoo", "shower", "dryer", "toothbrush" };
            string[] tools = { "shampoo bottle", "shower head", "hair dryer", "brush" };
            game.washItems = new GameObject[4];
            game.washItemPrefabs = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Wash items stack at x -7 from y 4 down in steps of 1.5: 4, 2.5, 1, -0.5.
                game.washItems[i] = Button(wash[i], null, -7, 4 - 1.5f * i);
                // Only the shampoo starts white; the other three are grey.
                game.washItems[i].GetComponent<SpriteRenderer>().color = i == 0 ? Color.white : grey;
                // Index i pairs the item with its tool prefab, kept under the prefabs holder,
                // tagged "wash" and given a WashItemController.
                game.washItemPrefabs[i] = Shown(tools[i], prefabs);
                game.washItemPrefabs[i].tag = "wash";
                game.washItemPrefabs[i].AddComponent<WashItemController>();
            }
            string[] foods = { "banana", "apple", "melon", "carrot" }, drinks = { "water", "milk", "juice" };
            // Foods fill a row at y -4 (x -4, -2.5, -1, 0.5) and drinks one at y -5.5 (x -4, -2.5,
            // -1); the out argument writes straight into the game's prefab arrays.
            game.eatItems = WashElephantItems(foods, -4, -4, prefabs, grey, out game.eatItemPrefabs);
            game.drinkItems = WashElephantItems(drinks, -4, -5.5f, prefabs, grey, out game.drinkItemPrefabs);

            game.washBGRenderer = Shown("wash bar back", null, -3, 4.5f).GetComponent<SpriteRenderer>();
            game.eatBGRenderer = Shown("eat bar back", null, -3, 3.5f).GetComponent<SpriteRenderer>();
            game.drinkBGRenderer = Shown("drink bar back", null, -3, 2.5f).GetComponent<SpriteRenderer>();
            // The wash bar back keeps its own colour; the eat and drink backs start grey.
            game.eatBGRenderer.color = game.drinkBGRenderer.color = grey;
            game.washProgressBar = Shown("wash bar", game.washBGRenderer.gameObject).transform;
            game.eatProgressBar = Shown("eat bar", game.eatBGRenderer.gameObject).transform;
            game.drinkProgressBar = Shown("drink bar", game.drinkBGRenderer.gameObject).transform;
            // Each bar starts at x scale 0, so it shows empty at first.
            foreach (Transform bar in new[] { game.washProgressBar, game.eatProgressBar, game.drinkProgressBar })
                bar.localScale = new Vector3(0, 1, 1);
            // Icon positions sit at x -4.5, level with each bar's back.
            game.washIconPos = Obj("wash icon", null, -4.5f, 4.5f).transform;
            game.eatIconPos = Obj("eat icon", null, -4.5f, 3.5f).transform;
            game.drinkIconPos = Obj("drink icon", null, -4.5f, 2.5f).transform;
        }

        // A row of grey clickable items, each with a prefab of what flies to the elephant's mouth.
        static GameObject[] WashElephantItems(string[] names, float x, float y, GameObject prefabs, Color grey, out GameObject[] flying)
        {
            GameObject[] items = new GameObject[names.Length];
            // Both arrays have one entry per name, so items[i] and flying[i] belong together.
            flying = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                items[i] = Button(names[i], null, x + 1.5f * i, y);
                items[i].GetComponent<SpriteRenderer>().color = grey;
                // The flying copy is named with " bite" and drawn with the item's own sprite,
                // under the prefabs holder.
                flying[i] = Shown(names[i] + " bite", prefabs, 0, 0, names[i]);
            }
            return items;
        }
    }
}
