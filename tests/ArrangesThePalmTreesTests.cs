/*
 * Plays the palm arranging scene through a Session, clicking palms by name and checking lives,
 * result, the ground's final x and the log. In each of the six stages, the palm showing height
 * frame 0 is taken as the right answer.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ArrangesThePalmTreesTests
    {
        // The palms of the stage shown: the tallest shows height frame 0.
        static ObjectSequence[] Palms(ArrangesThePalmTrees g)
        {
            // The shown stage's second child holds the palms, each with an ObjectSequence whose
            // current child is the object that gets clicked.
            return g.PalmStages[g.levelIndex].transform.GetChild(1).GetComponentsInChildren<ObjectSequence>();
        }

        static string Tallest(ArrangesThePalmTrees g) { return Palms(g).First(p => p.CurrentChildIndex == 0).CurrentChild.name; }

        static string[] Others(ArrangesThePalmTrees g)
        {
            return Palms(g).Where(p => p.CurrentChildIndex != 0).Select(p => p.CurrentChild.name).ToArray();
        }

        [Fact]
        public void TallestPalmsWinAfterOneMistake()
        {
            Session s = new Session("ArrangesThePalmTrees");
            ArrangesThePalmTrees game = s.Get<ArrangesThePalmTrees>();
            // The 1.5 s wait lets the stage slide in; then one wrong palm costs a life, so the win
            // ends with 2 lives.
            s.Do("wait 1.5", "click " + Others(game)[0], "wait 1");
            for (int stage = 0; stage < 6; stage++)
            {
                // On the last stage the tallest palm's first child is expected to show the coconut
                // sprite.
                if (stage == 5) Assert.Equal("coconut", Engine.Find(Tallest(game)).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
                s.Do("click " + Tallest(game), "wait 3");
            }
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(-200f, game.Ground.position.x);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void WrongPalmsGoDeadAndThreeOfThemLose()
        {
            Session s = new Session("ArrangesThePalmTrees", 3);
            ArrangesThePalmTrees game = s.Get<ArrangesThePalmTrees>();
            string[] wrong = Others(game);
            s.Do("click " + wrong[0]);
            Assert.Equal(3, game.lifeHUD.lifes); // the stage is still sliding in
            // wrong[0] clicked twice costs one life and wrong[1] another, so 3 lives drop to 1. A
            // third distinct wrong palm then ends the game lost.
            s.Do("wait 1.5", "click " + wrong[0], "click " + wrong[0], "click " + wrong[1]);
            Assert.Equal(1, game.lifeHUD.lifes);
            s.Do("click " + wrong[2]);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
