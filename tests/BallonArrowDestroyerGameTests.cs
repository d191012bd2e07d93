/*
 * Plays the balloon scene through a Session by choosing a difficulty button, then clicking balloon
 * colour frames by name. It checks lives, rounds asked, result and log. Balloons(game, true) gives
 * the frames whose colour matches the colour spot shown, and false gives the rest.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BallonArrowDestroyerGameTests
    {
        // The clickable colour frame of each balloon, and whether it shows the colour asked.
        static GameObject[] Balloons(BallonArrowDestroyerGame game, bool good)
        {
            // Child 0 of each hanging balloon is its colour ObjectSequence. Comparing its index
            // with ColorSpots' index splits good from bad, and its current child is the object
            // clicked.
            return game.hangingBalloons.Select(b => b.transform.GetChild(0).GetComponent<ObjectSequence>())
                .Where(c => (c.CurrentChildIndex == game.ColorSpots.CurrentChildIndex) == good)
                .Select(c => c.CurrentChild).ToArray();
        }

        [Fact]
        public void BalloonsOfShownColourWinAfterOneMistake()
        {
            Session s = new Session("BallonArrowDestroyerGame");
            BallonArrowDestroyerGame game = s.Get<BallonArrowDestroyerGame>();
            s.Do("click easy", "wait 5");
            s.Do("click " + Balloons(game, false)[0].name, "wait 1");
            Assert.Equal(2, game.lifeHUD.lifes);
            // Each round clicks only as many good balloons as NumberSequence's index, with 1.2 s
            // between clicks and 5 s after. For example, index 3 with 4 or 5 good balloons clicks
            // the first 3. The loop stops early if the game ends, but the asserts after it expect
            // three rounds.
            for (int round = 0; round < 3 && !game.gameIsDead; round++) // three rounds win
            {
                int count = (int)game.NumberSequence.CurrentChildIndex;
                GameObject[] good = Balloons(game, true);
                Assert.InRange(good.Length, 2, 5); // easy; one or two good balloons more than the number shown
                Assert.InRange(good.Length - count, 1, 2);
                foreach (GameObject b in good.Take(count)) s.Do("click " + b.name, "wait 1.2");
                s.Do("wait 5");
            }
            Assert.Equal(1, game.result);
            Assert.Equal(3, game.Asked);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void HardAsksMoreAndWrongBalloonsCostOneLifeEachUntilLost()
        {
            Session s = new Session("BallonArrowDestroyerGame", 2);
            BallonArrowDestroyerGame game = s.Get<BallonArrowDestroyerGame>();
            // Hard is clicked before easy, and the good count is then checked against 3 to 9
            // rather than easy's 2 to 5. The first game manager button is expected to be fully
            // transparent.
            s.Do("click hard", "click easy", "wait 5");
            Assert.InRange(Balloons(game, true).Length, 3, 9);
            Assert.Equal(0f, game.gameManager.Buttons[0].GetComponent<SpriteRenderer>().color.a);
            GameObject[] bad = Balloons(game, false);
            // The same bad balloon clicked twice costs one life, and two more distinct bad ones
            // take the last two.
            s.Do("click " + bad[0].name, "wait 1", "click " + bad[0].name, "wait 1");
            Assert.Equal(2, game.lifeHUD.lifes); // a wrong balloon counts once
            s.Do("click " + bad[1].name, "wait 1", "click " + bad[2].name, "wait 1");
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
