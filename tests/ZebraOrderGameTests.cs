/*
 * Plays the zebra ordering scene, in which each animal index is paired with the place of the same
 * index. Animal finds an animal's instantiated copy by index and Place finds a target by index;
 * both return names to click. Either the animal or the place can be picked first. A picked item
 * stays picked until it is paired or clicked again, and a mismatched pair costs a life.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ZebraOrderGameTests
    {
        /// <summary>
        /// Only ZebraOrderObjects whose names end with (Clone) are considered, so the name returned
        /// is that of an instantiated copy. First throws if no such animal has the index.
        /// </summary>
        static string Animal(int index)
        {
            return Engine.Objects.Select(o => o.GetComponent<ZebraOrderObject>())
                .First(z => z != null && z.name.EndsWith("(Clone)") && z.index == index).name;
        }

        static string Place(ZebraOrderGame game, int index) { return game.targets.First(t => t.index == index).name; }

        [Fact]
        public void PairsPickedInEitherOrderWinAfterOneWrongPair()
        {
            Session s = new Session("ZebraOrderGame");
            ZebraOrderGame game = s.Get<ZebraOrderGame>();
            // Animal 0 with place 1 is the mismatch that costs the only life in this test and logs
            // bad pair.
            s.Do("click " + Animal(0), "click " + Place(game, 1)); // wrong pair
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("bad pair", s.Log);
            for (int k = 0; k < 6; k++)
            {
                // even animals first, odd places first
                if (k % 2 == 0) s.Do("click " + Animal(k), "click " + Place(game, k));
                else s.Do("click " + Place(game, k), "click " + Animal(k));
                // A matched pair shows that animal in its place.
                Assert.True(game.inPlaceAnimals[k].activeSelf);
                Assert.Equal(k == 5, game.targets.First(t => t.index == k).gameObject.activeSelf); // place 5 stays shown
                // The result stays -1 until the sixth pair, k = 5, wins.
                Assert.Equal(k < 5, game.result == -1);
            }
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void ReclickClearsPickFilledLastPlaceIgnoredThirdWrongPairLoses()
        {
            Session s = new Session("ZebraOrderGame");
            ZebraOrderGame game = s.Get<ZebraOrderGame>();
            // The marker is the selected object of animal 0, shown while that animal is picked.
            GameObject marker = Engine.Find(Animal(0)).GetComponent<ZebraOrderObject>().selected;
            s.Do("click " + Animal(0));
            Assert.True(marker.activeSelf);
            s.Do("click " + Animal(0), "click " + Place(game, 1)); // animal 0 is no longer picked: no pair
            Assert.False(marker.activeSelf);
            // Place 1 stayed picked after the cleared pair, so animal 1 completes it.
            s.Do("click " + Animal(1)); // the picked place waits for its animal
            Assert.True(game.inPlaceAnimals[1].activeSelf);

            // Fills place 5 so that it can no longer be picked.
            s.Do("click " + Animal(5), "click " + Place(game, 5));
            s.Do("click " + Place(game, 5), "click " + Animal(2)); // the filled place 5 cannot be picked: no pair
            // No life has been lost, and animal 2 is still picked.
            Assert.Equal(3, game.lifeHUD.lifes);

            s.Do("click " + Animal(3), "click " + Place(game, 4)); // animal 3 replaces animal 2: wrong pair
            Assert.Equal(2, game.lifeHUD.lifes);
            // Animal 0 with place 2, then place 3 with animal 4, are two more mismatches that take
            // the last two lives.
            s.Do("click " + Animal(0), "click " + Place(game, 2), "click " + Place(game, 3), "click " + Animal(4));
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.True(game.gameIsDead);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
