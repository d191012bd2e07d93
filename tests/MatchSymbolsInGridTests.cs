/*
 * These tests read each question from the log line giving a number, a colour and a form. They find
 * the grid rows whose form sequence shows that form and whose inner sequence shows the frame named
 * form_colour. Cells are clicked as cell_row_column with a 0-based column. The easy test answers
 * every question, with one wrong column first, and wins with two lives left. The hard test checks
 * that the first difficulty click is the one kept and that each wrong cell costs one life.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MatchSymbolsInGridTests
    {
        static MatchSymbolsInGrid Level(string name) { return Engine.Find(name).GetComponent<MatchSymbolsInGrid>(); }

        // The rows showing the form and colour last asked, and the column of the number asked.
        static int[] Rows(Session s, MatchSymbolsInGrid g, out int col)
        {
            // The last match is the current question. The number is 1-based, so number 3 gives
            // column 2.
            Match m = Regex.Matches(s.Log, @"number: (\d+), color: (\w+), form: (\w+)").Last();
            col = int.Parse(m.Groups[1].Value) - 1;
            string form = m.Groups[3].Value, frame = form + "_" + m.Groups[2].Value;
            return Enumerable.Range(0, g.forms.Length).Where(r => g.forms[r].CurrentChild.name == form
                && g.forms[r].CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name == frame).ToArray();
        }

        [Fact]
        public void AskedCellsWinEasyAfterOneMistake()
        {
            Session s = new Session("MatchSymbolsInGrid");
            s.Do("click easy", "wait 4.5");
            MatchSymbolsInGrid game = Level("easy level");
            for (int i = 0; i < game.toAsk; i++)
            {
                int col, row = Rows(s, game, out col).Single();
                // (col + 1) % 5 is another column of the 5-column easy grid; col 4 wraps to 0.
                if (i == 0) s.Do("click cell_" + row + "_" + (col + 1) % 5);
                s.Do("click cell_" + row + "_" + col, "wait 1.6");
            }
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void HardIsChosenOnceAndWrongCellsCostOneLifeEachUntilLost()
        {
            Session s = new Session("MatchSymbolsInGrid", 4);
            s.Do("click hard", "click easy", "wait 4.5");
            // Choosing hard first means no easy level exists.
            Assert.Null(Engine.Find("easy level"));
            MatchSymbolsInGrid game = Level("hard level");
            // Three forms in blocks of rows 0-2, 3-5 and 6-7, the colours apart within a block: one row fits the question.
            Assert.Equal(new[] { 3, 3, 2 }, game.forms.GroupBy(f => f.CurrentChild.name).Select(b => b.Count()).ToArray());
            int col, row = Rows(s, game, out col).Single();
            // (row + 1) % 8 is another row of the 8-row hard grid, so that cell does not fit the
            // question.
            string wrong = "cell_" + (row + 1) % 8 + "_" + col;
            // Clicking the same wrong cell twice costs only one life.
            s.Do("click " + wrong, "click " + wrong);
            Assert.Equal(2, game.lifeHUD.lifes);
            // Another wrong row, then a wrong column (modulo 6, the hard grid's width), take the
            // last two lives.
            s.Do("click cell_" + (row + 2) % 8 + "_" + col, "click cell_" + row + "_" + (col + 1) % 6);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
