// Scene of WoodPickupGame: three logs float down the river; three signs, each in front of its truck
// (sign i takes log variant i); the big claw lifts a log, the small claw drops a small log into the truck.
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void WoodPickupGame()
        {
            string[] kinds = { "pine", "oak", "birch" };
            string[] trucks = { "red truck", "blue truck", "green truck" };

            GameObject prefabs = Prefabs();
            GameObject smallLog = Obj("small log", prefabs);
            // Small log frames follow the kinds order: pine, oak, birch.
            Frames(smallLog, "small pine log", "small oak log", "small birch log");

            WoodPickupGame game = Obj("game").AddComponent<WoodPickupGame>();
            game.woodFloatSpeed = 4f;
            game.toCollect = 9;
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.clickFX = Clip("click", 0.2f);
            game.lifeHUD = Lives(-7, 4.5f);
            // Three hearts under the life HUD, offset 0, 0.6 and 1.2.
            for (int i = 0; i < 3; i++) Shown("heart", game.lifeHUD.gameObject, i * 0.6f);
            game.smallWoodPrefab = smallLog.AddComponent<ObjectSequence>();

            // The river: each log has its lane, entering from the left at one of two points.
            game.waterWoods = new FloatingWood[3];
            game.spawnPoints = new MultiDimensionalGameObjectArray[3];
            for (int i = 0; i < 3; i++)
            {
                // Lanes run at y -1.2, -2.6 and -4.0, 1.4 apart.
                float y = -1.2f - 1.4f * i;
                // Two entry points per lane, at x -12 and -13.5 on its y; the log itself starts at
                // -12.
                game.spawnPoints[i] = new MultiDimensionalGameObjectArray(new[]
                {
                    Obj("spawn" + (i + 1) + "a", null, -12, y), Obj("spawn" + (i + 1) + "b", null, -13.5f, y)
                });
                GameObject wood = Obj("wood" + (i + 1), null, -12, y);
                // Log collider: 2.4 wide, 1 high.
                wood.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 1f);
                FloatingWood fw = wood.AddComponent<FloatingWood>();
                GameObject water = Obj("water", wood);
                Frames(water, "still water", "ripples");
                fw.water = water.AddComponent<ObjectSequence>();
                GameObject logs = Obj("log", wood);
                // Frame index matches the kinds array, so log frame k is kinds[k].
                Frames(logs, "pine log", "oak log", "birch log");
                fw.wood = logs.AddComponent<ObjectSequence>();
                // One glow per kind, all hidden at first.
                fw.highlights = new GameObject[3];
                for (int k = 0; k < 3; k++)
                {
                    fw.highlights[k] = Shown("glow", wood, 0, 0, kinds[k] + " glow");
                    fw.highlights[k].SetActive(false);
                }
                game.waterWoods[i] = fw;
            }

            // Trucks up on the bank; each truck sprite has its six slots.
            game.sings = new SpriteRenderer[3];
            game.trucks = new WoodTruck[3];
            for (int i = 0; i < 3; i++)
            {
                // Trucks stand 6 apart at x -6, 0, 6, up at y 4; each sign sits below its truck at
                // the same x.
                float x = -6 + 6 * i;
                WoodTruck truck = Obj("truck" + (i + 1), null, x, 4).AddComponent<WoodTruck>();
                GameObject body = Obj("body", truck.gameObject);
                GameObject[] looks = Frames(body, trucks);
                SpriteRenderer[][] slots = new SpriteRenderer[3][];
                for (int t = 0; t < 3; t++)
                {
                    // Every truck holds all three looks but shows only look i, so truck i shows
                    // trucks[i].
                    looks[t].SetActive(t == i);
                    slots[t] = new SpriteRenderer[6];
                    for (int k = 0; k < 6; k++)
                    {
                        // Six slots in two rows of three: k % 3 gives x -1, 0, 1 and k / 3 gives y
                        // 0.3 or 0.7; slot5 (k 4) sits at 0, 0.7.
                        slots[t][k] = Obj("slot" + (k + 1), looks[t], -1 + (k % 3), 0.3f + 0.4f * (k / 3)).AddComponent<SpriteRenderer>();
                        // Slots start with their renderer off.
                        slots[t][k].enabled = false;
                        slots[t][k].sortingLayerName = "Trucks";
                        // On the Trucks layer, slot k draws over slots with a lower k.
                        slots[t][k].sortingOrder = k;
                    }
                }
                // Each look's six slots go to their own field, by look index.
                truck.truck0Wood = slots[0];
                truck.truck1Wood = slots[1];
                truck.truck2Wood = slots[2];
                truck.truckRenderer = body.AddComponent<ObjectSequence>();
                game.trucks[i] = truck;
                // Sign i shows kinds[i], the same kind as frame i of the logs.
                game.sings[i] = Button("sign" + (i + 1), null, x, 1.8f, kinds[i] + " sign").GetComponent<SpriteRenderer>();
            }

            game.claw = Claw("claw", 0, 0.5f);
            // The big claw hangs at y 0.5 and the small one at 6.5, above the trucks at 4.
            game.smallClaw = Claw("smallclaw", 0, 6.5f);

            // A local function, so it can be called above its declaration.
            WoodClaw Claw(string name, float x, float y)
            {
                GameObject go = Shown(name, null, x, y);
                WoodClaw claw = go.AddComponent<WoodClaw>();
                claw.animator = go.AddComponent<Animator>();
                // Two clips, close and open, each 0.3 long.
                claw.animator.clips = new[]
                {
                    new AnimationClip { name = "ClawClose", length = 0.3f }, new AnimationClip { name = "ClawOpen", length = 0.3f }
                };
                return claw;
            }
        }
    }
}
