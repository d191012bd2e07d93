// Scene of PuzzleGame with its chooser (PuzzleLevelManager): a frame with easy and hard, and the hidden puzzle: two
// boards (easy 8 slots, hard 13), each slot a sequence of shape shadows showing shape k in slot k ("slot1" ... "slot13");
// the map and side frames; the piece shown ("pieces" > category "animals" > 13 images, each a sequence of the 13 shapes,
// every one a "piece" with its "top" edge above it, so the top shows how the piece is turned) and the rotate button.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void PuzzleGame()
        {
            string[] shapes = { "apple", "ball", "bell", "boat", "car", "cat", "duck", "fish", "house", "kite", "moon", "star", "tree" };
            GameObject puzzle = Obj("puzzle");
            puzzle.SetActive(false);
            PuzzleGame game = puzzle.AddComponent<PuzzleGame>();
            game.goodFX = Clip("good");
            game.badFX = Clip("bad");
            game.clickFX = Clip("click", 0.2f);
            game.lifeHUD = Lives();
            game.btn = Button("rotate", puzzle, 7, -5);

            // Slot k of a board is the k-th slot sequence under it; its shown child is shape k, a shadow until filled.
            GameObject boards = Obj("boards", puzzle);
            for (int b = 0; b < 2; b++)
            {
                int count = b == 0 ? 8 : 13;
                GameObject board = Obj(b == 0 ? "easy board" : "hard board", boards);
                board.SetActive(b == 0);
                for (int k = 0; k < count; k++)
                {
                    GameObject slot = Obj("place" + (k + 1), board, -7 + 2.5f * (k % 4), 3 - 2.5f * (k / 4));
                    for (int j = 0; j < count; j++)
                    {
                        GameObject shadow = Shown("slot" + (k + 1), slot, 0, 0, shapes[j]);
                        shadow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
                        shadow.AddComponent<PolygonCollider2D>();
                        shadow.SetActive(j == k);
                    }
                    slot.AddComponent<ObjectSequence>();
                }
            }
            game.mainLevel = boards.AddComponent<ObjectSequence>();
            GameObject map = Obj("map", puzzle, -3, 0);
            Frames(map, "easy map", "hard map");
            GameObject side = Obj("side", puzzle, 7, 0);
            Frames(side, "easy side frame", "hard side frame");

            GameObject pieces = Obj("pieces", puzzle, 7, -2);
            GameObject category = Obj("animals", pieces);
            for (int k = 0; k < shapes.Length; k++)
            {
                GameObject image = Obj("image" + (k + 1), category);
                for (int j = 0; j < shapes.Length; j++)
                {
                    GameObject piece = Shown("piece", image, 0, 0, shapes[j]);
                    Shown("top", piece, 0, 1, "top edge");
                    piece.SetActive(j == 0);
                }
                image.AddComponent<ObjectSequence>();
                image.SetActive(k == 0);
            }
            category.AddComponent<ObjectSequence>();
            game.LvlSequence = pieces.AddComponent<ObjectSequence>();

            GameObject frame = Shown("chooser", null, 0, 0, "difficulty frame");
            PuzzleLevelManager chooser = frame.AddComponent<PuzzleLevelManager>();
            chooser.Buttons = new[] { Button("easy", frame, -3, 0), Button("hard", frame, 3, 0) };
            chooser.mainCadru = frame.transform;
            chooser.MainObject = puzzle;
            chooser.mainLevel = game.mainLevel;
            chooser.mapScheme = map.AddComponent<ObjectSequence>();
            chooser.leftForms = side.AddComponent<ObjectSequence>();
            game.PuzzleManager = chooser;
        }
    }
}
