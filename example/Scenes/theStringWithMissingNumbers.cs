// Scene of theStringWithMissingNumbers: the chooser (easy, hard) that slides away, then per level five
// giraffes carrying consecutive numbers in frames, and the number pad 0 to 9.
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void theStringWithMissingNumbers()
        {
            // digits[d] is the text of d, so in every Frames set built from this array the frame
            // at position d shows the digit d.
            string[] digits = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            GameObject levels = Obj("levels");
            ObjectSequence levelSequence = levels.AddComponent<ObjectSequence>();
            // Two levels, level1 and level2, are built under the same parent, whose ObjectSequence
            // is handed to the manager below.
            for (int l = 1; l <= 2; l++) MissingNumbersLevel(Obj("level" + l, levels), digits);

            GameObject chooser = Shown("chooser", null, 0, 0, "difficulty frame");
            GiraffeGameManager manager = chooser.AddComponent<GiraffeGameManager>();
            // Both buttons are children of the chooser, with easy at -3 on the left and hard at 3
            // on the right.
            manager.Buttons = new[] { Button("easy", chooser, -3, 0), Button("hard", chooser, 3, 0) };
            manager.LevelSequence = levelSequence;

            // The game object starts inactive, and the two sides are linked both ways: the manager
            // keeps the GameObject itself as mainScript, and the component points back at the
            // manager through main.
            GameObject main = Obj("game");
            main.SetActive(false);
            theStringWithMissingNumbers game = main.AddComponent<theStringWithMissingNumbers>();
            manager.mainScript = main;
            game.main = manager;
            game.goodFX = Clip("good", 1f);
            game.badFX = Clip("bad", 0.5f);
            game.ToAsk = 3;
            game.lifeHUD = Lives();
        }

        // One level, hidden until the chooser picks it: giraffes below the screen, the pad above it.
        static void MissingNumbersLevel(GameObject level, string[] digits)
        {
            level.SetActive(false);
            LevelSequence seq = level.AddComponent<LevelSequence>();
            // These five arrays run in parallel, and entry i of each belongs to the same giraffe,
            // filled in together in the loop below.
            seq.Giraffe = new GameObject[5];
            seq.GiraffeSequence = new ObjectSequence[5];
            seq.GiraffeHeadSequence = new ObjectSequence[5];
            seq.NumberCadru = new GameObject[5];
            seq.NumberSequence = new ObjectSequence[5];
            for (int i = 0; i < 5; i++)
            {
                // Giraffes stand 3 apart from x -6 to 6, so i = 2 is the middle one at 0.
                GameObject giraffe = Obj("giraffe" + (i + 1), level, -6 + 3 * i, -10);
                GameObject look = Obj("look", giraffe);
                Frames(look, "giraffe look1", "giraffe look2", "giraffe look3", "giraffe look4", "giraffe look5");
                // The head at 3 and the number frame at 2 are placed relative to their giraffe, so
                // they move along with it.
                GameObject head = Obj("head", giraffe, 0, 3);
                Frames(head, "happy head", "sad head");
                GameObject frame = Button("frame" + (i + 1), giraffe, 0, 2, "number frame");
                GameObject number = Obj("number", frame);
                Frames(number, digits);
                seq.Giraffe[i] = giraffe;
                seq.GiraffeSequence[i] = look.AddComponent<ObjectSequence>();
                seq.GiraffeHeadSequence[i] = head.AddComponent<ObjectSequence>();
                seq.NumberCadru[i] = frame;
                seq.NumberSequence[i] = number.AddComponent<ObjectSequence>();
            }
            seq.NumPadNumbers = new GameObject[10];
            for (int i = 0; i < 10; i++)
            {
                // Keys are 1.5 apart and centred: pad0 sits at -6.75 and pad9 at -6.75 + 9 × 1.5 =
                // 6.75.
                GameObject pad = Button("pad" + i, level, -6.75f + 1.5f * i, 12, "pad key");
                GameObject digit = Obj("digit", pad);
                Frames(digit, digits);
                digit.AddComponent<ObjectSequence>();
                // seq keeps only the key buttons; the digit sequence under each key is not stored
                // in seq.
                seq.NumPadNumbers[i] = pad;
            }
        }
    }
}
