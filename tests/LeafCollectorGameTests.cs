/*
 * These tests drive the poney in LeafCollectorGame, stepping until it passes a given x. With no
 * jump, it falls through the gap reached after x 53 and comes back near the start. A jump clicked
 * at 53 lands it on the ground past x 66, and it runs on to collect all 8 leaves and win. The
 * second test checks that keys pressed while it is already falling over the gap give no jump, and
 * that the third fall loses.
 */
using Xunit;

namespace Tests
{
    public class LeafCollectorGameTests
    {
        // Lets the poney run on (0.1 s a step) until it passes x.
        static void RunTo(Session s, PoneyControler poney, float x)
        {
            // The cap of 400 steps ends the loop even if the poney never gets there.
            for (int i = 0; i < 400 && poney.transform.position.x < x; i++) s.Do("wait 0");
        }

        [Fact]
        public void JumpsTheGapToTheFinishAfterOneFall()
        {
            Session s = new Session("LeafCollectorGame");
            LeafCollectorGame game = s.Get<LeafCollectorGame>();
            Assert.Equal(8, game.toCollect);
            // No jump: it falls through the gap and comes back where it last landed, the start.
            s.Do("wait 8");
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("poney fell!", s.Log);
            Assert.InRange(game.poney.transform.position.x, 0f, 20f);
            RunTo(s, game.poney, 53);
            s.Do("click up", "wait 2");
            // After the jump it must land beyond the gap, between x 66 and 100.
            Assert.InRange(game.poney.transform.position.x, 66f, 100f);
            Assert.True(game.poney.grounded);
            RunTo(s, game.poney, 240);
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Equal(8, game.collected);
            // The bar must read 100 percent, compared to 0 decimal places.
            Assert.Equal(100f, game.bar.precentage, 0);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void JumpsInTheAirAreRefusedAndTheThirdFallLoses()
        {
            Session s = new Session("LeafCollectorGame");
            LeafCollectorGame game = s.Get<LeafCollectorGame>();
            for (int fall = 1; fall <= 3; fall++)
            {
                RunTo(s, game.poney, 61);
                Assert.False(game.poney.grounded);
                s.Do("key Space", "key UpArrow");
                // A negative y velocity shows the keys gave no upward push.
                Assert.True(game.poney.rBody.velocity.y < 0, "no jump over the gap");
                s.Do("wait 1.5");
                Assert.Equal(3 - fall, game.lifeHUD.lifes);
            }
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
