// Scene of CakeShapeGame: three cake layers (top, middle, bottom) that rise through three cake positions, each with a
// row of shape slots (the first ones shown as the hint, the others to fill, each with a blinking frame), and four side
// shapes to pick from; every slot and side shape can show any of the four shapes.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void CakeShapeGame()
        {
            string[] shapes = { "circle", "square", "triangle", "star" };

            CakeShapeGame game = Obj("game").AddComponent<CakeShapeGame>();
            game.goodFX = Clip("good", 0.7f);
            game.badFX = Clip("bad", 0.6f);
            game.lifeHUD = Lives(-7, 4);
            for (int i = 0; i < 3; i++) Shown("heart" + (i + 1), game.lifeHUD.gameObject, i, 0, "heart");

            // Slot 0 is where a layer is decorated; a full layer moves every layer up one slot.
            game.cakePositions = new Transform[3];
            for (int i = 0; i < 3; i++) game.cakePositions[i] = Obj("cake position" + i, null, -2, -3 + 2 * i).transform;

            // name, final slot, slots, hint slots (the top layer repeats two shapes, the others three)
            string[] names = { "top", "middle", "bottom" };
            int[] slots = { 4, 6, 5 }, hints = { 2, 3, 3 };
            game.cakeBatters = new CakeLevel[3];
            for (int l = 0; l < 3; l++)
            {
                CakeLevel level = Shown(names[l], null, 0, 0, names[l] + " layer").AddComponent<CakeLevel>();
                level.finalIndex = 2 - l;
                level.currentIndex = -l;
                level.shapes = new CakeShape[slots[l]];
                for (int i = 0; i < slots[l]; i++)
                {
                    CakeShape slot = Shown(names[l] + (i + 1), level.gameObject, -(slots[l] - 1) * 0.5f + i, 0, "slot").AddComponent<CakeShape>();
                    slot.interactive = i >= hints[l];
                    slot.blinker = Shown("blink", slot.gameObject, 0, 0, "slot glow");
                    slot.blinker.SetActive(false);
                    slot.shapeRenderer = CakeSequence(slot.gameObject, shapes);
                    level.shapes[i] = slot;
                }
                level.gameObject.SetActive(false);
                game.cakeBatters[l] = level;
            }

            game.sideShapes = new CakeShape[4];
            for (int i = 0; i < 4; i++)
            {
                CakeShape side = Button("shape" + (i + 1), null, 6, 3 - 2 * i, "shape tile").AddComponent<CakeShape>();
                side.shapeRenderer = CakeSequence(side.gameObject, shapes);
                game.sideShapes[i] = side;
            }
        }

        static ObjectSequence CakeSequence(GameObject parent, string[] frames)
        {
            GameObject look = Obj("look", parent);
            Frames(look, frames);
            return look.AddComponent<ObjectSequence>();
        }
    }
}
