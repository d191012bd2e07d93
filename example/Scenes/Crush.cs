// Scene of Crush: a 6 x 6 board of cells c11 (top left) .. c66 (bottom right), the hidden grid above
// it where new candies appear, the generator with four candy prefabs and the acorn, a special piece
// of type 5 that matches nothing and flies off from the bottom row (each with an explosion child
// whose clip ends with the event that calls ExplosionEvent.dispatchAnimDoneEvent), the progress bar
// and the replay button.
using EduUtils.GameUtil;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void Crush()
        {
            const int size = 6;
            GameObject prefabs = Prefabs();
            AnimationClip explode = new AnimationClip { name = "explode", length = 0.4f };
            explode.AddEvent(new AnimationEvent { time = 0.4f, functionName = "dispatchAnimDoneEvent" });
            string[] kinds = { "red", "green", "blue", "yellow", "acorn" };
            CrushCandyElement[] candies = new CrushCandyElement[kinds.Length];
            for (int k = 0; k < kinds.Length; k++)
            {
                BrarilinCrushElement candy = Shown(kinds[k], prefabs).AddComponent<BrarilinCrushElement>();
                candy.type = k + 1;
                candy.matchable = k < 4;
                candy.movable = true;
                candy.explosionObject = Shown("boom", candy.gameObject);
                candy.explosionObject.SetActive(false);
                candy.explosionAnimation = candy.explosionObject.AddComponent<Animator>();
                candy.explosionAnimation.clips = new[] { explode };
                candy.explosionAnimation.enabled = false;
                candy.explosionEvent = candy.explosionObject.AddComponent<ExplosionEvent>();
                candies[k] = candy;
            }
            BrarilinCandyGenerator generator = Obj("generator").AddComponent<BrarilinCandyGenerator>();
            generator.candiePrefabs = candies;

            Sprite normal = new Sprite { name = "cell" };
            // Row 0 is the top; the hidden grid sits one board higher, so new candies fall in from above.
            GridRep Grid(string name, float y, bool shown)
            {
                GridRep grid = Obj(name, null, 0, y).AddComponent<GridRep>();
                for (int i = 0; i < size; i++)
                {
                    GameObject row = Obj((shown ? "row" : "hiddenrow") + (i + 1), grid.gameObject, 0, 2.5f - i);
                    for (int j = 0; j < size; j++)
                    {
                        string cell = (shown ? "c" : "h") + (i + 1) + (j + 1);
                        if (shown) Button(cell, row, j - 2.5f, 0).GetComponent<SpriteRenderer>().sprite = normal;
                        else Obj(cell, row, j - 2.5f, 0);
                    }
                }
                return grid;
            }

            Crush game = Obj("game").AddComponent<Crush>();
            game.grid = Grid("grid", 0, true);
            game.invisibleGrid = Grid("hidden", size, false);
            game.generator = generator;
            game.normalCell = normal;
            game.highlightCell = new Sprite { name = "lit cell" };
            game.popNeededToWin = 30;
            game.gameTime = 60f;
            game.progressBar = Shown("progress", null, 4.5f, -3).transform;
            game.progressBar.localScale = new Vector3(1, 0, 1);
            game.replayButton = Button("replay", null, -4.5f, -3);
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.clickFX = Clip("click", 0.2f);
        }
    }
}
