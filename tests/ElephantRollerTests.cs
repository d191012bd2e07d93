/*
 * These tests run ElephantRoller in 0.1 s steps, finding bees by tag and clicking an active one
 * that has come closer than x 3 to set off the aura. The first test lets one bee sting, then sends
 * bees back whenever the shoot bar is full until the background reaches its end. The second never
 * clicks, so three stings lose and both the roller and the aura stop.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ElephantRollerTests
    {
        [Fact]
        public void AuraSendsBeesBackUntilTheSceneryEndsAfterOneSting()
        {
            Session s = new Session("ElephantRoller", 1);
            ElephantRoller game = s.Get<ElephantRoller>();
            int sentBack = 0;
            // The 400-step guard caps the run at 40 s of waits.
            for (int guard = 0; !game.gameIsDead && guard < 400; guard++)
            {
                s.Do("wait 0.1");
                GameObject bee = GameObject.FindGameObjectsWithTag("bee")
                    .FirstOrDefault(b => b.GetComponent<CircleCollider2D>().enabled && b.transform.position.x < 3);
                // The first bee is let through; the others are met by the aura once the bar is full.
                if (bee == null || game.lifeHUD.lifes == 3 || game.shootProgressBar.localScale.y < 1) continue;
                Vector3 p = bee.transform.position;
                // InvariantCulture keeps a dot as the decimal separator whatever the machine's
                // locale.
                s.Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y), "wait 0.5");
                // A bee that was sent back is either destroyed or has its collider turned off.
                Assert.False(bee && bee.GetComponent<CircleCollider2D>().enabled);
                sentBack++;
            }
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.True(sentBack >= 3);
            // The background must stop at bgEndX, compared to 3 decimal places.
            Assert.Equal(game.bgEndX, game.bg.position.x, 3);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void ThreeStingsLoseAndStopTheRoller()
        {
            Session s = new Session("ElephantRoller", 1);
            ElephantRoller game = s.Get<ElephantRoller>();
            s.Do("wait 10");
            Assert.Equal(0, game.result);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Empty(GameObject.FindGameObjectsWithTag("bee"));
            float x = game.bg.position.x;
            // The background stays put even after a click, so the roller has stopped.
            s.Do("wait 10", "click 0 0", "wait 1");
            Assert.Equal(x, game.bg.position.x);
            Assert.False(game.aura.activeSelf);
            Assert.DoesNotContain("Game over: won", s.Log);
        }
    }
}
