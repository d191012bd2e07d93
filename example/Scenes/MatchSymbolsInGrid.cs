// Scene of MatchSymbolsInGrid with its chooser (ChooseDifficulty): a frame with easy and hard, and two hidden levels.
// Each level has a grid (rows of cells "cell_ROW_COL"; the number asked is COL + 1) and, left of each row, its form
// sequence: circle, square and triangle, each a sequence of colour frames "FORM_COLOUR". Easy: 4 rows of 5, 5 asked;
// hard: 8 rows of 6 (the game sets rows 0-2, 3-5 and 6-7 to one form each), 7 asked.
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void MatchSymbolsInGrid()
        {
            GameObject prefabs = Prefabs();
            ParticleSystemCleaner poof = Effect("poof", prefabs, "dust", 0.5f);
            ParticleSystemCleaner good = Effect("good effect", prefabs, "sparkles", 1f);
            GameObject wheat = Shown("wheat", prefabs);

            LifeHUD lives = Lives();
            GameObject bag = Shown("bag", null, 0, 7.5f, "wheat bag");
            bag.SetActive(false);

            string[] numbers = { "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten" };
            string[] forms = { "circle", "square", "triangle" };
            string[] colours = { "red", "yellow", "green", "blue" };
            // Clip 10 + 4 x form + colour says the coloured form.
            AudioClip[] sounds = new AudioClip[10 + forms.Length * colours.Length];
            for (int i = 0; i < 10; i++) sounds[i] = Clip(numbers[i], 0.6f);
            for (int f = 0; f < forms.Length; f++)
                for (int c = 0; c < colours.Length; c++)
                    sounds[10 + 4 * f + c] = Clip(colours[c] + " " + forms[f], 0.8f);

            GameObject[] levels = new GameObject[2];
            for (int lv = 0; lv < 2; lv++)
            {
                int rows = lv == 0 ? 4 : 8, cols = lv == 0 ? 5 : 6;
                GameObject level = levels[lv] = Obj(lv == 0 ? "easy level" : "hard level");
                level.SetActive(false);
                MatchSymbolsInGrid game = level.AddComponent<MatchSymbolsInGrid>();
                game.levelNumber = lv;
                game.toAsk = lv == 0 ? 5 : 7; // no more than the cells
                game.lifeHUD = lives;
                game.goodFX = Clip("good");
                game.badFX = Clip("bad");
                game.sounds = sounds;
                game.poofEffectPrefab = poof;
                game.goodEffectPrefab = good;
                game.wheatPrefab = wheat;
                game.wheatBagTransform = bag.transform;
                game.relistenBtn = Button("replay", level, 8, 5);
                GameObject grid = Obj("grid", level);
                game.grid = grid.AddComponent<GridRep>();
                game.forms = new ObjectSequence[rows];
                for (int r = 0; r < rows; r++)
                {
                    GameObject row = Obj("row" + r, grid, 0, 3 - r);
                    for (int c = 0; c < cols; c++) Button("cell_" + r + "_" + c, row, -3 + 1.5f * c, 0, "cell");
                    GameObject label = Obj("form" + r, level, -6, 3 - r);
                    for (int f = 0; f < forms.Length; f++)
                    {
                        GameObject form = Obj(forms[f], label);
                        Frames(form, System.Array.ConvertAll(colours, c => forms[f] + "_" + c));
                        form.AddComponent<ObjectSequence>();
                        form.SetActive(f == 0);
                    }
                    game.forms[r] = label.AddComponent<ObjectSequence>();
                }
            }

            GameObject frame = Shown("chooser", null, 0, 0, "difficulty frame");
            ChooseDifficulty chooser = frame.AddComponent<ChooseDifficulty>();
            chooser.Buttons = new[] { Button("easy", frame, -3, 0), Button("hard", frame, 3, 0) };
            chooser.mainCadru = frame.transform;
            chooser.levels = levels;
        }
    }
}
