using Xunit;

namespace Tests
{
    public class JumpyHipoGameTests
    {
        // Lets the sliding hippo go on (0.1 s a step) until it passes x, then jumps.
        static void JumpAt(Session s, HipoPlatformControler hippo, float x, string jump)
        {
            for (int i = 0; i < 50 && hippo.transform.position.x < x; i++) s.Do("wait 0");
            s.Do(jump, "wait 1.5");
        }

        [Fact]
        public void JumpsToTheEndPlatformAfterOneFall()
        {
            Session s = new Session("JumpyHipoGame");
            JumpyHipoGame game = s.Get<JumpyHipoGame>();
            HipoPlatformControler hippo = game.character;
            s.Do("hold D 0.5");
            JumpAt(s, hippo, -2.5f, "click up");
            Assert.True(hippo.grounded && hippo.transform.position.y > -1, "on platform2");
            JumpAt(s, hippo, 6.5f, "hold W 0.1");
            // Too late: past the edge of platform3 the jump is refused and the hippo falls.
            JumpAt(s, hippo, 18.6f, "hold UpArrow 0.1");
            s.Do("wait 1");
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Reset", s.Log);
            Assert.InRange(hippo.transform.position.x, 13f, 14f); // platform3's Respawn
            Assert.Equal(-1, game.result);
            s.Do("hold RightArrow 0.5");
            JumpAt(s, hippo, 16f, "hold W 0.1");
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Equal(4, game.collected);
            Assert.False(hippo.enabled);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void FallingWithTheLastLifeLosesAndStopsTheHippo()
        {
            Session s = new Session("JumpyHipoGame");
            JumpyHipoGame game = s.Get<JumpyHipoGame>();
            // Back off the start platform: each respawn keeps the slide, so it falls again.
            s.Do("hold A 0.5", "wait 1.5");
            Assert.Equal(2, game.lifeHUD.lifes);
            s.Do("wait 4");
            Assert.Equal(0, game.result);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Contains("Game over: lost", s.Log);
            Assert.False(game.character.enabled);
            float vx = game.character.rBody.velocity.x;
            s.Do("hold D 1");
            Assert.Equal(vx, game.character.rBody.velocity.x);
        }
    }
}
