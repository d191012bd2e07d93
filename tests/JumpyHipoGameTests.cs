/*
 * Plays the JumpyHipoGame scene through typed commands and checks the hippo, the life count, the
 * collected count, the result and the log. One test wins after a single fall; the other falls
 * until no lives are left.
 */
using Xunit;

namespace Tests
{
    public class JumpyHipoGameTests
    {
        [Fact]
        public void JumpsToTheEndPlatformAfterOneFall()
        {
            Session s = new Session("JumpyHipoGame");
            JumpyHipoGame game = s.Get<JumpyHipoGame>();
            HipoPlatformControler hippo = game.character;
            s.Do("hold D 1", "click up", "wait 2.5");
            Assert.True(hippo.grounded && hippo.transform.position.y > -1, "on platform2");
            // Friction: with no key held the hippo comes to rest.
            float x = hippo.transform.position.x;
            s.Do("wait 1");
            Assert.Equal(x, hippo.transform.position.x);
            // Off platform2's edge down onto platform3, then running off its edge before the jump.
            s.Do("hold D 1.5", "wait 1.5", "hold D 1", "hold W 0.1", "wait 1.5");
            // The hippo starts with 3 lives, so one fall leaves 2.
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Reset", s.Log);
            Assert.InRange(hippo.transform.position.x, 13f, 14f); // platform3's Respawn
            // A result of -1 means the game is still running.
            Assert.Equal(-1, game.result);
            s.Do("hold D 0.7", "hold W 0.1", "wait 2");
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            // Reaching the end platform costs no life, so the count stays at 2.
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
            // Off the start platform's open left edge: one fall, and the respawned hippo stays.
            s.Do("hold A 0.3", "wait 3");
            Assert.Equal(2, game.lifeHUD.lifes);
            // Two more falls take 2 lives, leaving 0, so the result becomes 0 and the game is
            // lost.
            s.Do("hold A 0.5", "wait 2", "hold A 0.5", "wait 2");
            Assert.Equal(0, game.result);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Contains("Game over: lost", s.Log);
            Assert.False(game.character.enabled);
            float vx = game.character.rBody.velocity.x;
            // The hippo is disabled, so holding D must leave its velocity unchanged.
            s.Do("hold D 1");
            Assert.Equal(vx, game.character.rBody.velocity.x);
        }
    }
}
