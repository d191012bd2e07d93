/*
 * Plays the elephant scene in its required order: wash with four tools, then feed, then water.
 * Each tool is clicked, then the elephant, then a wait that covers the tool's work, during which
 * canClick stays false. Every finished step fills a quarter of the wash bar. The game is won only
 * when both the eat and drink bars are full.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WashElephantTests
    {
        [Fact]
        public void WashedInOrderThenFedAndWateredWins()
        {
            Session s = new Session("WashElephant");
            WashElephant game = s.Get<WashElephant>();
            s.Do("click banana", "click water", "click shower", "click elephant"); // refused: washing comes first, shampoo first
            // None of the refused clicks moved a bar or spawned a shower head, and clicks are
            // still accepted.
            Assert.Equal(0f, game.eatProgressBar.localScale.x);
            Assert.Equal(0f, game.drinkProgressBar.localScale.x);
            Assert.Null(Engine.Find("shower head(Clone)"));
            Assert.True(game.canClick);

            // Tools in their required order, each with a wait long enough for its work to finish.
            string[] items = { "shampoo", "shower", "dryer", "toothbrush" };
            string[] waits = { "wait 2.2", "wait 3.2", "wait 6.7", "wait 3.7" };
            for (int i = 0; i < 4; i++)
            {
                s.Do("click " + items[i], "click elephant");
                Assert.False(game.canClick); // a tool at work
                s.Do(waits[i]);
                Assert.True(game.canClick);
                // Each tool adds a quarter, for example i = 2 gives 0.75, checked to three
                // decimals.
                Assert.Equal(0.25f * (i + 1), game.washProgressBar.localScale.x, 3);
            }
            // After the last tool, the wash items are locked.
            Assert.False(game.canClickWashItems);
            Assert.Equal(game.greyColor, game.washItems[3].GetComponent<SpriteRenderer>().color); // the toothbrush greys out

            // Four foods fill the eat bar to 1.
            foreach (string food in new[] { "banana", "apple", "melon", "carrot" }) s.Do("click " + food, "wait 2.6");
            Assert.Equal(1f, game.eatProgressBar.localScale.x, 3);
            s.Do("click banana"); // refused: the eat bar is full
            Assert.True(game.canClick);
            Assert.Null(Engine.Find("banana bite(Clone)"));
            // A full eat bar alone does not win; the result stays -1 until the drinks are done.
            Assert.Equal(-1, game.result);
            // Three drinks fill the drink bar, and that ends the game with a win.
            foreach (string drink in new[] { "water", "milk", "juice" }) s.Do("click " + drink, "wait 2.6");
            Assert.Equal(1f, game.drinkProgressBar.localScale.x);
            Assert.Equal(1, game.result);
            Assert.Contains("Game over: won", s.Log);
        }
    }
}
