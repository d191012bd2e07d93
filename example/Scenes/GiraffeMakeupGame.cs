// Scene of GiraffeMakeupGame: the giraffe with its three items (hat, glasses, scarf; hidden until chosen, three
// variants each), three category icons at the right edge, the item tray just off screen (x 11.15) with three item
// holders (each holds every category, holder i shows variant i), and the win button.
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void GiraffeMakeupGame()
        {
            string[] categories = { "hat", "glasses", "scarf" };
            string[] colours = { "red", "blue", "green" };

            GiraffeMakeupGame game = Obj("game").AddComponent<GiraffeMakeupGame>();
            game.clickFX = Clip("click", 0.2f);

            GameObject giraffe = Shown("giraffe", null, -3, 0);
            game.giraffeObjects = new ObjectSequence[3];
            for (int c = 0; c < 3; c++)
            {
                GameObject worn = Obj("worn " + categories[c], giraffe, 0, 3 - 1.5f * c);
                Frames(worn, Variants(colours, categories[c]));
                game.giraffeObjects[c] = worn.AddComponent<ObjectSequence>();
            }

            // The icons sit at the top level: the game parents the open one to the tray.
            game.icons = new GameObject[3];
            for (int c = 0; c < 3; c++) game.icons[c] = Button(categories[c], null, 6.5f, 3 - 3 * c, categories[c] + " icon");

            GameObject tray = Shown("tray", null, 11.15f, 0, "item tray");
            game.mainIemsHolder = tray.transform;
            game.itemHolders = new ObjectSequence[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject holder = Button("item" + (i + 1), tray, 0, 3 - 3 * i, "item frame");
                for (int c = 0; c < 3; c++)
                {
                    GameObject choice = Obj(categories[c] + " choice", holder);
                    Frames(choice, Variants(colours, categories[c]));
                    choice.AddComponent<ObjectSequence>();
                    choice.SetActive(c == 0);
                }
                game.itemHolders[i] = holder.AddComponent<ObjectSequence>();
            }

            game.winButton = Button("done", null, 0, -4, "win button");
        }

        static string[] Variants(string[] colours, string item)
        {
            string[] names = new string[colours.Length];
            for (int i = 0; i < names.Length; i++) names[i] = colours[i] + " " + item;
            return names;
        }
    }
}
