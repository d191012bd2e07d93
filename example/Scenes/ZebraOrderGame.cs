// Scene of ZebraOrderGame: six animal prefabs (zebras and twins, large, small and D, in the game's order), six places
// in a row, each showing the outline of one animal and holding a selection marker, six spawn points below and the six
// animals as they stand in their places (hidden until matched).
using EduUtils.Interface;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static void ZebraOrderGame()
        {
            string[] kinds = { "zebraL", "zebraS", "gemeniL", "gemeniS", "zebraD", "gemeniD" };
            // Which animal's outline each place shows, from left to right, as the scene's picture arranges them.
            int[] placeIndex = { 2, 5, 0, 3, 1, 4 };

            GameObject prefabs = Prefabs();
            ZebraOrderGame game = Obj("game").AddComponent<ZebraOrderGame>();
            game.goodFX = Clip("good", 0.7f);
            game.badFX = Clip("bad", 0.6f);
            game.clickFX = Clip("click", 0.2f);
            game.lifeHUD = Lives(-7, 4);
            for (int i = 0; i < 3; i++) Shown("heart" + (i + 1), game.lifeHUD.gameObject, i, 0, "heart");

            game.animalPrefabs = new ZebraOrderObject[6];
            game.targets = new ZebraOrderObject[6];
            game.spawnPoints = new Transform[6];
            game.inPlaceAnimals = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                ZebraOrderObject animal = Button("animal" + (i + 1), prefabs, 0, 0, kinds[i]).AddComponent<ZebraOrderObject>();
                animal.index = i;
                animal.selected = Shown("marker", animal.gameObject, 0, 0, "selection ring");
                game.animalPrefabs[i] = animal;

                float x = -5 + 2 * i;
                int k = placeIndex[i];
                ZebraOrderObject place = Button("place" + (i + 1), null, x, 2, kinds[k] + " outline").AddComponent<ZebraOrderObject>();
                place.index = k;
                place.selected = Shown("marker", place.gameObject, 0, 0, "selection ring");
                game.targets[i] = place;

                GameObject standing = Shown("placed " + kinds[k], null, x, 2, kinds[k]);
                standing.SetActive(false);
                game.inPlaceAnimals[k] = standing;

                game.spawnPoints[i] = Obj("spawn" + (i + 1), null, x, -2).transform;
            }
        }
    }
}
