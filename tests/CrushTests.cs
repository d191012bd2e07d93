/*
 * These tests play Crush on a 6 by 6 grid through a Session. They read the board into an array,
 * search it for a neighbour swap that does or does not make a line of three, and click the two
 * cells. Settle polls in half-second waits until every cell holds a candy that is neither falling
 * nor blocking, and PlayToWin settles before each move so the search sees a still board. Line and
 * Swap only swap references in that separate array and swap them back, so nothing in the game
 * moves while a swap is tried. The cases are a plain win, a win just before the time limit, an
 * acorn, refused swaps, falls and refills, replay, and time running out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CrushTests
    {
        /// <summary>
        /// grid is indexed row first, then column. The result is null when the cell has no candy
        /// child.
        /// </summary>
        static CrushCandyElement At(Crush game, (int, int) c) => game.grid[c.Item1][c.Item2].GetComponentInChildren<CrushCandyElement>();

        static CrushCandyElement[,] Board(Crush game)
        {
            var b = new CrushCandyElement[6, 6];
            for (int i = 0; i < 6; i++)
                for (int j = 0; j < 6; j++) b[i, j] = At(game, (i, j));
            return b;
        }

        static IEnumerable<CrushCandyElement> Candies(Crush game) => Board(game).Cast<CrushCandyElement>();

        // Waits until every cell holds a candy that is neither falling nor exploding.
        static bool Settle(Session s, Crush game)
        {
            // The loop gives up after 20 waits of 0.5 s, 10 s in all. The check is repeated on
            // return so callers can assert that the board settled.
            for (int n = 0; n < 20 && !Candies(game).All(e => e != null && !e.isFalling && !e.isBlocking); n++) s.Do("wait 0.5");
            return Candies(game).All(e => e != null && !e.isFalling && !e.isBlocking);
        }

        // -1 off the board, in an empty cell and for a piece that never matches (the acorn).
        static int Type(CrushCandyElement[,] b, int i, int j) => i < 0 || j < 0 || i >= 6 || j >= 6 || b[i, j] == null || !b[i, j].matchable ? -1 : b[i, j].type;

        // The cells of the line through (i, j), if it is three or more long.
        static IEnumerable<(int, int)> Line(CrushCandyElement[,] b, int i, int j)
        {
            // l and r walk along the row through (i, j), and u and d walk along its column. When t
            // is -1, nothing extends.
            int t = Type(b, i, j), l = j, r = j, u = i, d = i;
            while (t >= 0 && Type(b, i, l - 1) == t) l--;
            while (t >= 0 && Type(b, i, r + 1) == t) r++;
            while (t >= 0 && Type(b, u - 1, j) == t) u--;
            while (t >= 0 && Type(b, d + 1, j) == t) d++;
            var cells = new List<(int, int)>();
            // r - l >= 2 means three or more cells; for example, l 1 and r 3 give (i,1), (i,2) and
            // (i,3). A cross adds its centre twice.
            if (r - l >= 2) cells.AddRange(Enumerable.Range(l, r - l + 1).Select(c => (i, c)));
            if (d - u >= 2) cells.AddRange(Enumerable.Range(u, d - u + 1).Select(c => (c, j)));
            return cells;
        }

        /// <summary>
        /// Cells are named c followed by the 1-based row and column, so (0, 4) gives "c15".
        /// </summary>
        static string Click((int, int) cell) => "click c" + (cell.Item1 + 1) + (cell.Item2 + 1);

        // Neighbour cells whose swap makes (or, with wantLine false, makes no) line; with a line, also
        // the candy that then sits above its top cell, and its row (wanted there when needAbove).
        static ((int, int), (int, int), CrushCandyElement, int) Swap(Crush game, bool wantLine, bool needAbove = false)
        {
            var b = Board(game);
            for (int i = 0; i < 6; i++)
                for (int j = 0; j < 6; j++)
                    foreach (var (i2, j2) in new[] { (i, j + 1), (i + 1, j) })
                    {
                        // A pair is skipped when the neighbour is off the board, empty or never
                        // matches, or when the first cell is empty.
                        if (Type(b, i2, j2) < 0 || b[i, j] == null) continue;
                        (b[i, j], b[i2, j2]) = (b[i2, j2], b[i, j]);
                        // The lines through both swapped cells are joined, and top is the line
                        // cell with the smallest row.
                        var line = Line(b, i, j).Concat(Line(b, i2, j2)).ToList();
                        var top = line.OrderBy(c => c.Item1).FirstOrDefault();
                        // above stays null when there is no line or when the line's top cell is on
                        // row 0.
                        CrushCandyElement above = line.Count > 0 && top.Item1 > 0 ? b[top.Item1 - 1, top.Item2] : null;
                        (b[i, j], b[i2, j2]) = (b[i2, j2], b[i, j]);
                        // The first fitting pair in row-major order is returned. With no line, top
                        // is the default (0, 0), so the returned row is -1.
                        if (wantLine == line.Count > 0 && (!needAbove || above != null))
                            return ((i, j), (i2, j2), above, top.Item1 - 1);
                    }
            // This is the result when nothing fits; clicking it would send "c00".
            return ((-1, -1), (-1, -1), null, 0);
        }

        // Plays matching swaps until the win starts; when one more line wins, that swap waits until lastLineAt seconds.
        static void PlayToWin(Session s, Crush game, float lastLineAt = 0)
        {
            // The loop stops after 20 moves, once game_enabled turns false, or when the board
            // fails to settle.
            for (int n = 0; n < 20 && game.game_enabled && Settle(s, game); n++)
            {
                // Once popCount is within 3 of the target, a single line of three could win, so
                // the move is held until lastLineAt. For example, at Time.time 40 with lastLineAt
                // 57, it waits 17 s; the cast truncates the fraction. With the default of 0, it
                // never waits.
                if (game.popCount >= game.popNeededToWin - 3 && Time.time < lastLineAt) s.Do("wait " + (int)(lastLineAt - Time.time));
                var (a, b, _, _) = Swap(game, true);
                s.Do(Click(a), Click(b), "wait 0.5");
            }
            Assert.True(game.popCount >= game.popNeededToWin);
        }

        [Fact]
        public void MatchingSwapsWinAndDropTheCandiesOffTheBoard()
        {
            Session s = new Session("Crush", 1);
            Crush game = s.Get<Crush>();
            PlayToWin(s, game);
            s.Do("wait 5");
            Assert.Equal(1, game.result);
            // After the win, the grid's game object is inactive.
            Assert.False(game.grid.gameObject.activeSelf);
            Assert.DoesNotContain("Bad click!", s.Log);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void AWinInTheLastSecondsIsWon()
        {
            Session s = new Session("Crush", 57);
            Crush game = s.Get<Crush>();
            // The last line pops after 57 s, so the drop (about 4.5 s) outlasts the 60 s limit.
            PlayToWin(s, game, 57);
            Assert.True(Time.time > 57);
            s.Do("wait 5");
            Assert.Equal(1, game.result);
            Assert.DoesNotContain("end game bad!", s.Log);
        }

        [Fact]
        public void AnAcornOnTheBottomRowFliesOffAndTheCellRefills()
        {
            Session s = new Session("Crush", 57);
            Crush game = s.Get<Crush>();
            // The bottom-row piece of type 5 is taken as the acorn; First throws if the bottom row
            // has none.
            CrushCandyElement acorn = Enumerable.Range(0, 6).Select(j => At(game, (5, j))).First(e => e.type == 5);
            s.Do("wait 1");
            // After one second the acorn has no parent and no longer counts among the board's
            // candies.
            Assert.Null(acorn.transform.parent);
            Assert.DoesNotContain(acorn, Candies(game));
            s.Do("wait 2");
            // Unity's equality on destroyed objects makes a destroyed acorn test as false.
            Assert.False(acorn);
            Assert.True(Settle(s, game), "the board refilled");
            Assert.False(game.gameIsDead);
        }

        [Fact]
        public void SwapsWithoutLineStayPutAndLinesFallAndRefill()
        {
            Session s = new Session("Crush", 2);
            Crush game = s.Get<Crush>();
            Assert.True(Settle(s, game));
            Assert.Equal(0, game.popCount);

            // This picks a swap that makes no line; both candies must stay in their cells and the
            // selection must clear.
            var (a, b, _, _) = Swap(game, false);
            CrushCandyElement first = At(game, a), second = At(game, b);
            SpriteRenderer cell = game.grid[a.Item1][a.Item2].GetComponent<SpriteRenderer>();
            s.Do(Click(a));
            // The first click swaps the cell's sprite for the highlight and selects its candy.
            Assert.Same(game.highlightCell, cell.sprite);
            Assert.Same(first, game.selectedCandy);
            s.Do(Click(b), "wait 1");
            Assert.Contains("Bad click!", s.Log);
            Assert.Same(first, At(game, a));
            Assert.Same(second, At(game, b));
            Assert.Null(game.selectedCandy);
            Assert.Same(game.normalCell, cell.sprite);
            Assert.Equal(0, game.popCount);

            // needAbove makes sure a candy sits above the line, so its fall can be watched.
            var (c, d, above, aboveRow) = Swap(game, true, true);
            Assert.NotNull(above);
            var before = Candies(game).ToList();
            s.Do(Click(c), Click(d), "wait 1");
            Assert.True(game.popCount >= 3);
            Assert.True(game.progressBar.localScale.y > 0);
            // The test reads position.x as the candy's row, so a value past its old row means it
            // moved down.
            Assert.True(above && above.position.x > aboveRow, "the candy above the line fell");
            Assert.True(Settle(s, game), "the board refilled");
            // At least three candies that were not on the board before show the refill.
            Assert.True(Candies(game).Count(e => !before.Contains(e)) >= 3);
        }

        [Fact]
        public void ReplayRefillsTheBoardAndTimeRunningOutLoses()
        {
            Session s = new Session("Crush", 6);
            Crush game = s.Get<Crush>();
            Assert.True(Settle(s, game));
            var before = Candies(game).ToList();
            s.Do("click replay");
            Assert.True(Settle(s, game), "the board refilled");
            // After replay, every earlier candy has been destroyed.
            Assert.All(before, e => Assert.False(e));
            // Waiting past the 60 s limit ends the game as a loss.
            s.Do("wait 60");
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
