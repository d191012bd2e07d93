/*
 * Plays the puzzle scene and places pieces through Session commands. Slot names the slot for the
 * piece on show. TurnsToUpright counts the rotate clicks the piece needs, read from its z angle. A
 * turned piece in its own slot, or a wrong slot, costs a life.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PuzzleGameTests
    {
        // The piece shown is image k of the category: it belongs in slot k + 1.
        static ObjectSequence Category(PuzzleGame g) { return g.LvlSequence.CurrentChild.GetComponent<ObjectSequence>(); }
        static string Slot(PuzzleGame g) { return "slot" + (Category(g).CurrentChildIndex + 1); }

        /// <summary>
        /// The piece's z angle gives the rotate clicks still needed, for example z = 90 gives (360
        /// - 90) / 90 = 3, and z = 0 gives 4 % 4 = 0.
        /// </summary>
        static int TurnsToUpright(PuzzleGame g)
        {
            float z = Category(g).CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform.eulerAngles.z;
            return (int)((360 - z) / 90) % 4;
        }

        [Fact]
        public void UprightPiecesInTheirSlotsWinEasyAfterOneMistake()
        {
            Session s = new Session("PuzzleGame");
            PuzzleGame game = s.Get<PuzzleGame>();
            s.Do("click easy", "wait 4.5");
            // The first easy piece starts turned, so dropping it in its slot before rotating is
            // the single mistake.
            Assert.NotEqual(0, TurnsToUpright(game));
            s.Do("click " + Slot(game)); // the right slot, but turned
            // Easy has eight pieces, which matches ObLenght 8.
            for (int i = 0; i < 8; i++)
            {
                for (int t = TurnsToUpright(game); t > 0; t--) s.Do("click rotate");
                s.Do("click " + Slot(game), "wait 1.5");
            }
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(8, game.PuzzleManager.ObLenght);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void HardWrongSlotStaysDeadUntilRotatedAndLosingEveryLifeLoses()
        {
            Session s = new Session("PuzzleGame", 5);
            PuzzleGame game = s.Get<PuzzleGame>();
            // Hard has 13 pieces, so a slot13 exists.
            s.Do("click hard", "wait 3.5");
            Assert.Equal(13, game.PuzzleManager.ObLenght);
            Assert.NotNull(Engine.Find("slot13"));
            // Picks a slot that is surely wrong: slot13, unless that is the right one, then slot1.
            string wrong = Slot(game) == "slot13" ? "slot1" : "slot13";
            // Clicking the same wrong slot twice costs only one life.
            s.Do("click " + wrong, "click " + wrong);
            Assert.Equal(2, game.lifeHUD.lifes);
            // After a rotate, the same wrong slot costs a life again.
            s.Do("click rotate", "click " + wrong);
            Assert.Equal(1, game.lifeHUD.lifes);
            s.Do("click rotate", "click " + wrong, "wait 2");
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
