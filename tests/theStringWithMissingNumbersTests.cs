/*
 * Plays the number-string scene, in which hidden numbers in a row of five are filled from a number
 * pad. Level reads the current LevelSequence and Hidden lists the slots whose number is scaled to
 * zero. Easy hides one number per round, answered by its pad. Hard hides two numbers, each filled
 * by pairing a pad with its frame in either order. Wrong pads cost lives.
 */
using System.Linq;
using EduUtils.Visual;
using Xunit;

namespace Tests
{
    public class theStringWithMissingNumbersTests
    {
        /// <summary>
        /// The current level is the LevelSequence on the current child of the manager's level
        /// sequence.
        /// </summary>
        static LevelSequence Level(GiraffeGameManager m) { return m.LevelSequence.CurrentChild.GetComponent<LevelSequence>(); }

        // The slots whose number is hidden (scaled to nothing).
        static int[] Hidden(LevelSequence l)
        {
            // The row always has five slots; a slot is hidden when its number's x scale is exactly
            // 0.
            return Enumerable.Range(0, 5).Where(i => l.NumberSequence[i].CurrentChild.transform.localScale.x == 0).ToArray();
        }

        [Fact]
        public void EasyRoundsWonOnThePadAfterOneMistake()
        {
            Session s = new Session("theStringWithMissingNumbers", 1);
            theStringWithMissingNumbers game = s.Get<theStringWithMissingNumbers>();
            // Choosing easy sets the selected level index to 1.
            s.Do("click easy", "wait 7");
            Assert.Equal(1, game.main.SelectedlevelIndex);
            for (int round = 0; round < 3; round++)
            {
                LevelSequence l = Level(game.main);
                int[] hidden = Hidden(l);
                // Easy hides exactly one number per round.
                Assert.Single(hidden);
                uint n = l.NumberSequence[hidden[0]].CurrentChildIndex;
                // Pad (n + 1) % 10 is always wrong, for example n = 9 gives pad0. It is clicked
                // once, in the first round only.
                if (round == 0) s.Do("click pad" + (n + 1) % 10);
                s.Do("click pad" + n, "wait 4");
            }
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(3, game.Asked);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void HardPairsPadAndFrameInEitherOrderAndLosesWhenLivesRunOut()
        {
            Session s = new Session("theStringWithMissingNumbers", 3);
            theStringWithMissingNumbers game = s.Get<theStringWithMissingNumbers>();
            // A second difficulty click half a second after the first does not change the pick.
            s.Do("click hard", "wait 0.5", "click easy", "wait 7");
            Assert.Equal(2, game.main.SelectedlevelIndex); // the pick cannot be changed
            LevelSequence l = Level(game.main);
            // With seed 3, slots 1 and 3 are hidden; frames are numbered from 1, so these are
            // frame2 and frame4.
            Assert.Equal(new[] { 1, 3 }, Hidden(l));
            uint second = l.NumberSequence[1].CurrentChildIndex, fourth = l.NumberSequence[3].CurrentChildIndex;
            s.Do("click pad" + fourth, "click frame4", "wait 1");               // pad, then frame
            // A filled slot's frame stops taking clicks, and its number is scaled back to full
            // size.
            Assert.False(l.NumberCadru[3].GetComponent<UnityEngine.BoxCollider2D>().enabled);
            Assert.Equal(1f, l.NumberSequence[3].CurrentChild.transform.localScale.x);
            s.Do("click frame2", "click pad" + (second + 1));                  // frame, then a wrong pad
            // A wrong pad moves that slot's giraffe head to index 1 and costs a life.
            Assert.Equal(1u, l.GiraffeHeadSequence[1].CurrentChildIndex);
            Assert.Equal(2, game.lifeHUD.lifes);
            // Two more mismatched pad and frame pairings take the last two lives.
            s.Do("click pad" + (second + 1), "click frame2", "click frame2", "click pad" + (second + 5) % 10);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            // No round was completed, so Asked stays 0.
            Assert.Equal(0, game.Asked);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
