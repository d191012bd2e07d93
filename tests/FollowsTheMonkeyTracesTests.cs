/*
 * These tests choose arrows by the child index of the footprint sequence: the arrow at that index
 * is right, and any other index modulo 3 is wrong. They check a win after one mistake. They also
 * check that a wrong arrow's collider stays off until the next stage, so clicking it again costs
 * nothing, and that losing every life loses.
 */
using EduUtils.Interface;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FollowsTheMonkeyTracesTests
    {
        // The arrow matching the footprints shown, and one of the others.
        static string Right(FollowsTheMonkeyTraces g) { return g.Arrows[g.Foots.CurrentChildIndex].name; }
        /// <summary>
        /// A step of 1 or 2 gives the two other arrows out of three.
        /// </summary>
        static string Wrong(FollowsTheMonkeyTraces g, int step = 1) { return g.Arrows[(g.Foots.CurrentChildIndex + step) % 3].name; }

        [Fact]
        public void MatchingArrowsWinAfterOneMistake()
        {
            Session s = new Session("FollowsTheMonkeyTraces");
            FollowsTheMonkeyTraces game = s.Get<FollowsTheMonkeyTraces>();
            s.Do("wait 1", "click " + Wrong(game), "wait 1");
            // Each right answer waits 3.5 s for the next stage.
            for (int i = 0; i < game.ToAsk; i++) s.Do("click " + Right(game), "wait 3.5");
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(5, game.Asked);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void WrongArrowStaysDeadUntilTheNextStageAndLosingEveryLifeLoses()
        {
            Session s = new Session("FollowsTheMonkeyTraces", 2);
            FollowsTheMonkeyTraces game = s.Get<FollowsTheMonkeyTraces>();
            string first = Wrong(game);
            s.Do("wait 1", "click " + first, "wait 1", "click " + first, "wait 1");
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.False(Engine.Find(first).GetComponent<Collider2D>().enabled);
            // Wrong(game, 2) is the other wrong arrow, not the one already disabled, so it costs a
            // life and leaves 1.
            s.Do("click " + Wrong(game, 2), "wait 1", "click " + Right(game), "wait 3.5");
            Assert.Equal(1, game.Asked);
            Assert.True(Engine.Find(first).GetComponent<Collider2D>().enabled);
            // With one life left, one more wrong arrow loses.
            s.Do("click " + Wrong(game), "wait 1");
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
