/*
 * These tests play a CakeShapeGame through a Session by clicking side shapes by name. The helpers
 * find the single blinking slot across all batter layers, then split the side shapes into the one
 * whose currentShape matches that slot and the rest. The helpers read the blinking slot again on
 * every call, so after each click they follow the slot that is blinking next. The first test fills
 * every slot after one mistake and checks the win, the lives left and where each layer ends up.
 * The second test checks that a repeated wrong pick costs a life only once until a right pick is
 * made.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class CakeShapeGameTests
    {
        static CakeShape Blinking(CakeShapeGame game)
        {
            // Single throws unless exactly one shape across all layers is blinking, so the helpers
            // can only be used while a slot is waiting for an answer.
            return game.cakeBatters.SelectMany(l => l.shapes).Single(c => c.blinking);
        }

        /// <summary>
        /// Single also requires exactly one side shape to match the blinking slot.
        /// </summary>
        static string Right(CakeShapeGame game) { return game.sideShapes.Single(c => c.currentShape == Blinking(game).currentShape).name; }

        static string[] Wrong(CakeShapeGame game)
        {
            return game.sideShapes.Where(c => c.currentShape != Blinking(game).currentShape).Select(c => c.name).ToArray();
        }

        [Fact]
        public void SlotsFilledByPatternStackThreeLayersAndWinAfterOneMistake()
        {
            Session s = new Session("CakeShapeGame");
            CakeShapeGame game = s.Get<CakeShapeGame>();
            // A wrong pick before any right one costs a life, leaving 2.
            s.Do("click " + Wrong(game)[0]);
            Assert.Equal(2, game.lifeHUD.lifes);
            int picks = 0;
            // The guard of 20 stops a game that never ends. Because && short-circuits, picks is
            // not incremented once the game is dead, so on a win it equals the number of slots
            // filled.
            while (!game.gameIsDead && picks++ < 20)
            {
                CakeShape slot = Blinking(game);
                CakeShape[] row = game.cakeBatters.Single(l => l.shapes.Contains(slot)).shapes;
                // period is the number of non-interactive hint shapes in the row, so at - period
                // is the same place one pattern earlier. For example, with 3 hints, the slot at
                // index 4 must repeat index 1.
                int at = System.Array.IndexOf(row, slot), period = row.Count(c => !c.interactive);
                Assert.Equal(row[at - period].currentShape, slot.currentShape); // the slot continues the hint's pattern
                // The slot's shape stays hidden until the slot is solved.
                Assert.False(slot.shapeRenderer.CurrentChild.activeSelf);
                s.Do("click " + Right(game));
                Assert.True(slot.solved && !slot.blinking && slot.shapeRenderer.CurrentChild.activeSelf);
            }
            Assert.Equal(7, picks); // 2 + 3 + 2 slots to fill
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            // Each layer must end at the cake position given by its finalIndex.
            foreach (CakeLevel l in game.cakeBatters)
                Assert.Equal(game.cakePositions[l.finalIndex].position, l.transform.position);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void WrongShapeCountsOnceUntilARightPickThenLivesRunOut()
        {
            Session s = new Session("CakeShapeGame");
            CakeShapeGame game = s.Get<CakeShapeGame>();
            string wrong = Wrong(game)[0];
            s.Do("click " + wrong, "click " + wrong);
            Assert.Equal(2, game.lifeHUD.lifes);
            s.Do("click " + Right(game));
            Assert.Contains(wrong, Wrong(game)); // still wrong for the next slot, and counted again
            s.Do("click " + wrong);
            Assert.Equal(1, game.lifeHUD.lifes);
            s.Do("click " + Wrong(game).First(n => n != wrong));
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
