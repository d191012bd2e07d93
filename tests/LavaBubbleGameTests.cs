/*
 * These tests tap bubbles by their world position. They choose only free bubbles: clickable, above
 * y -2.5 and more than 1.4 units from any other bubble, so the tap cannot land on a neighbour. The
 * first test taps two bubbles of different ranks once and checks that both end unselected and
 * unchanged. It then keeps tapping pairs of the same rank until the collected count reaches the
 * target. The second leaves the bubbles alone until they reach the maximum and the game is lost.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LavaBubbleGameTests
    {
        /// <summary>
        /// Every engine object is scanned on each call, and inactive bubbles are left out.
        /// </summary>
        static List<Bubble> Bubbles() =>
            Engine.Objects.Select(g => g.GetComponent<Bubble>()).Where(b => b != null && b.gameObject.activeInHierarchy).ToList();

        // A free bubble of the rank, with no other bubble over the point where it is tapped.
        static Bubble Free(int rank, Bubble not = null)
        {
            List<Bubble> all = Bubbles();
            return all.FirstOrDefault(b => b != not && b.canClick && b.rank == rank && b.transform.position.y > -2.5f &&
                all.All(o => o == b || Vector3.Distance(o.transform.position, b.transform.position) > 1.4f));
        }

        static void Tap(Session s, Bubble b) =>
            s.Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", b.transform.position.x, b.transform.position.y));

        [Fact]
        public void PairsOfOneRankMergeAndSinkToTheWinAndMixedRanksOnlyUnselect()
        {
            Session s = new Session("LavaBubbleGame", 1);
            LavaBubbleGame game = s.Get<LavaBubbleGame>();
            bool mixed = false;
            for (int guard = 0; !game.gameIsDead && guard < 200; guard++)
            {
                // A free bubble of rank 1 is looked for first, then one of rank 0.
                Bubble a = Free(1) ?? Free(0);
                // The mixed-rank check runs only once, on the first round where both ranks have a
                // free bubble.
                if (a != null && !mixed && Free(1 - a.rank) != null)
                {
                    Bubble other = Free(1 - a.rank);
                    int rank = a.rank;
                    Tap(s, a);
                    Assert.True(a.selected);
                    Tap(s, other);
                    s.Do("wait 1");
                    Assert.False(a.selected || other.selected);
                    // Both bubbles still exist, are still clickable and keep their ranks.
                    Assert.True(a && other && a.canClick && other.canClick && a.rank == rank && other.rank == 1 - rank);
                    mixed = true;
                    continue;
                }
                // After the first bubble is tapped, a second free bubble of the same rank, other
                // than it, is looked for.
                if (a != null) Tap(s, a);
                Bubble b2 = a == null ? null : Free(a.rank, a);
                if (b2 == null)
                {
                    // With no partner, a is tapped a second time and the test waits 0.3 s for the
                    // board to change.
                    if (a != null) Tap(s, a);
                    s.Do("wait 0.3");
                    continue;
                }
                Tap(s, b2);
                s.Do("wait 0.3");
            }
            Assert.True(mixed);
            Assert.Equal(1, game.result);
            Assert.Equal(game.toCollect, game.collected);
            // The bar is full at scale 1.
            Assert.Equal(1f, game.bar.transform.localScale.x);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void UntouchedBubblesFillTheScreenAndLose()
        {
            Session s = new Session("LavaBubbleGame", 1);
            LavaBubbleGame game = s.Get<LavaBubbleGame>();
            s.Do("wait 20");
            Assert.Equal(0, game.result);
            // The bubble count must have reached maxBubbles.
            Assert.Equal(game.maxBubbles, game.bubbleCount);
            Assert.Equal(0, game.collected);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
