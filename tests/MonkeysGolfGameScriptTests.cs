/*
 * Plays the monkeys golf scene through Session commands and checks the outcome against the game's
 * own state. Digit reads the number printed on a ball and Asked reads the number of the one monkey
 * that has risen. Comparing the two picks a right or a wrong ball for each click. One test wins on
 * easy after a single mistake; the other loses every life on hard.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MonkeysGolfGameScriptTests
    {
        /// <summary>
        /// The ball's number is the index of the current child of the ObjectSequence on the ball's
        /// first child, cast from the unsigned index to int.
        /// </summary>
        static int Digit(GameObject ball) { return (int)ball.transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChildIndex; }

        // The number shown by the monkey that has risen.
        static int Asked(MonkeysGolfGameScript game)
        {
            // Single throws unless exactly one monkey is active, so this helper also checks that
            // only one monkey is up.
            ObjectSequence monkey = game.Monkeys.Single(m => m.gameObject.activeSelf);
            return (int)monkey.CurrentChild.transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChildIndex;
        }

        [Fact]
        public void BallWithMonkeysNumberWinsAfterOneMistake()
        {
            Session s = new Session("MonkeysGolfGameScript");
            MonkeysGolfGameScript game = s.Get<MonkeysGolfGameScript>();
            s.Do("click easy", "wait 6");
            // Any ball whose number differs from the monkey's is a mistake, and the lives drop to
            // 2.
            s.Do("click " + game.GolfBalls.First(b => Digit(b) != Asked(game)).name);
            Assert.Equal(2, game.lifeHUD.lifes);
            // The loop stops early if the game ends; three right balls give result 1 and Asked 3.
            for (int round = 0; round < 3 && !game.gameIsDead; round++) // three rounds win
            {
                int n = Asked(game);
                Assert.InRange(n, 0, 4);
                // Exactly one ball carries the asked number, so the click that follows is
                // unambiguous.
                Assert.Single(game.GolfBalls, b => Digit(b) == n);
                s.Do("click " + game.GolfBalls.First(b => Digit(b) == n).name, "wait 7");
            }
            Assert.Equal(1, game.result);
            Assert.Equal(3, game.Asked);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void HardNumbersFromFourToNineAndWrongBallsCostLivesUntilLost()
        {
            Session s = new Session("MonkeysGolfGameScript", 2);
            MonkeysGolfGameScript game = s.Get<MonkeysGolfGameScript>();
            s.Do("click hard", "wait 6");
            // On hard, every ball and the asked number lie in 4 to 9.
            Assert.All(game.GolfBalls, b => Assert.InRange(Digit(b), 4, 9));
            Assert.InRange(Asked(game), 4, 9);
            GameObject[] wrong = game.GolfBalls.Where(b => Digit(b) != Asked(game)).ToArray();
            s.Do("click " + wrong[0].name, "click " + wrong[0].name);
            Assert.Equal(2, game.lifeHUD.lifes); // a wrong ball loses its collider: it counts once
            // Two more different wrong balls take the last two lives; this needs at least three
            // wrong balls on the field.
            s.Do("click " + wrong[1].name, "click " + wrong[2].name);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
