/*
 * These tests play CordsGameScript through a Session and read each question from the log. The last
 * "a + b" in the log gives the cords already shown and how many to add. Cords are clicked by their
 * names, cordN, starting at shown + 1, with a short wait so each one can move, and "check" submits
 * the answer. The first test wins three easy rounds after an empty check. The second, on hard,
 * checks that one cord too many costs a life and releases the picked cords, that the right count
 * clicked from the far end is accepted, and that two more over-counts lose.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class CordsGameScriptTests
    {
        // The cords shown and the cords to add, as the game logs them for the question asked last.
        static (int shown, int add) Question(Session s)
        {
            // Only the last match is the current question. If no question has been logged yet, the
            // index m.Count - 1 is -1 and the indexer throws.
            MatchCollection m = Regex.Matches(s.Log, @"(\d+) \+ (\d+)");
            Match last = m[m.Count - 1];
            return (int.Parse(last.Groups[1].Value), int.Parse(last.Groups[2].Value));
        }

        [Fact]
        public void CordsAddedToTheSpokenTotalWinAfterOneMistake()
        {
            Session s = new Session("CordsGameScript");
            CordsGameScript game = s.Get<CordsGameScript>();
            s.Do("click easy", "wait 5");
            s.Do("click check"); // nothing added yet
            Assert.Equal(2, game.lifeHUD.lifes);
            // The round cap ends the loop after three rounds even if the game has not ended, so
            // the asserts that follow catch a missing win.
            for (int round = 0; round < 3 && !game.gameIsDead; round++) // three rounds win
            {
                var (shown, add) = Question(s);
                Assert.InRange(shown, 2, 4);
                // For example, with shown 3 and add 2, this clicks cord4 and cord5.
                for (int i = shown + 1; i <= shown + add; i++) s.Do("click cord" + i, "wait 0.6");
                s.Do("click check", "wait 9");
            }
            Assert.Equal(1, game.result);
            Assert.Equal(3, game.asked);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void HardWrongCountCostsLifeGappedRightCountPassesAndLivesRunOut()
        {
            Session s = new Session("CordsGameScript", 3);
            CordsGameScript game = s.Get<CordsGameScript>();
            s.Do("click hard", "wait 5");
            var (shown, add) = Question(s);
            Assert.InRange(shown, 3, 9);
            // This adds one cord too many. For example, with shown 4 and add 2, it clicks cord5
            // through cord7.
            for (int i = shown + 1; i <= shown + add + 1; i++) s.Do("click cord" + i, "wait 0.6");
            s.Do("click check", "wait 1.2");
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Equal(shown, game.revaluedIndex); // the picked cords are let go

            // The right count with a gap after the shown cords is moved into place and accepted.
            for (int i = 11; i > 11 - add; i--) s.Do("click cord" + i, "wait 0.6");
            s.Do("click check", "wait 9");
            Assert.Equal(1, game.asked);
            Assert.Equal(2, game.lifeHUD.lifes);

            (shown, add) = Question(s);
            // Two over-counts on the new question take the two lives left.
            for (int n = 0; n < 2; n++)
            {
                for (int i = shown + 1; i <= shown + add + 1; i++) s.Do("click cord" + i, "wait 0.6");
                s.Do("click check", "wait 1.2");
            }
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
