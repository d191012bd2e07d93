/*
 * Plays the log-loading scene. The player clicks a floating log, then the sign that matches its
 * kind, and the log goes to a truck. A log's kind is the current index of its wood sequence, and
 * kind k matches sign k + 1. Wrong signs cost lives, and clicks made while the logs are still
 * floating in change nothing.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class WoodPickupGameTests
    {
        [Fact]
        public void LogsLoadedByTheirSignsWinAfterOneWrongSign()
        {
            Session s = new Session("WoodPickupGame", 1);
            WoodPickupGame game = s.Get<WoodPickupGame>();
            bool mistake = false;
            s.Do("wait 4"); // the logs float in
            // The guard caps the loop at 100 logs if the game never ends.
            for (int guard = 0; !game.gameIsDead && guard < 100; guard++)
            {
                // Takes the first log still on the water; its kind is 0, 1 or 2.
                FloatingWood wood = game.waterWoods.First(w => w.gameObject.activeSelf);
                int kind = (int)wood.wood.CurrentChildIndex;
                s.Do("click " + wood.name);
                // (kind + 1) % 3 + 1 is always another sign, for example kind 2 gives sign1 rather
                // than sign3. It is used once, for the single mistake.
                if (!mistake) s.Do("click sign" + ((kind + 1) % 3 + 1));
                mistake = true;
                // The matching sign, for example kind 0 gives sign1.
                s.Do("click sign" + (kind + 1), "wait 2.5");
            }
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            // Each truck ends holding at least three logs.
            Assert.All(game.trucks, t => Assert.True(t.woodCount >= 3));
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void SignsWaitForTheFloatInAndAWrongSignCostsALifeOnceUntilTheLastLifeLoses()
        {
            Session s = new Session("WoodPickupGame", 1);
            WoodPickupGame game = s.Get<WoodPickupGame>();
            int kind = (int)game.waterWoods[0].wood.CurrentChildIndex;
            FloatingWood other = game.waterWoods.First(w => w.wood.CurrentChildIndex != kind);
            // The two signs other than kind + 1, for example kind 1 gives sign3 and sign1.
            string wrong1 = "click sign" + ((kind + 1) % 3 + 1), wrong2 = "click sign" + ((kind + 2) % 3 + 1);
            s.Do("click wood1", "click sign" + (kind + 1), wrong1, "wait 3"); // still floating in
            Assert.Equal(3, game.lifeHUD.lifes);
            Assert.All(game.trucks, t => Assert.Equal(0, t.woodCount));
            // After 4 seconds in all, the log can be picked; a repeated wrong sign costs a single
            // life.
            s.Do("wait 1", "click wood1", wrong1, wrong1);
            Assert.Equal(2, game.lifeHUD.lifes);
            // The other wrong sign costs a life, and a log of another kind taken to this sign
            // costs the last one.
            s.Do(wrong2, "click " + other.name, "click sign" + (kind + 1));
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.All(game.trucks, t => Assert.Equal(0, t.woodCount));
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
