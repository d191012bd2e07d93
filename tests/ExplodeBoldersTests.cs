/*
 * These tests play ExplodeBolders through its level manager. They find the active level among all
 * engine objects and pick a visible boulder whose picture index does or does not equal the bomb's.
 * The first test makes one mistake, sees the wrong boulder hidden and the set rebuilt, then
 * answers 3, 4 and 5 questions over three levels to win. The second checks that a click during an
 * explosion is refused and that the third mistake loses with no rebuild.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ExplodeBoldersTests
    {
        // The level on the screen (the level prefabs wait under the inactive prefab root).
        static ExplodeBolders Level()
        {
            // First throws if no level is active in the hierarchy.
            return Engine.Objects.Select(g => g.GetComponent<ExplodeBolders>()).First(l => l != null && l.gameObject.activeInHierarchy);
        }

        static ObjectSequence Boulder(bool matching)
        {
            ExplodeBolders level = Level();
            // With matching true, this picks a visible boulder showing the same picture as the
            // bomb.
            return level.boulders.First(b => b.gameObject.activeSelf && (b.CurrentChildIndex == level.bomb.CurrentChildIndex) == matching);
        }

        [Fact]
        public void BouldersWithTheBombsPictureWinAllLevelsAfterOneMistake()
        {
            Session s = new Session("ExplodeBolders");
            ExplodeBoldersLevelManager game = s.Get<ExplodeBoldersLevelManager>();
            s.Do("wait 0.5");
            s.Do("click " + Boulder(false).name, "wait 1.2");
            Assert.Equal(2, game.lifeHUD.lifes);
            // The wrong boulder stays hidden for a while; 2.4 s later all three are visible again.
            Assert.Equal(2, Level().boulders.Count(b => b.gameObject.activeSelf)); // hidden until the rebuild
            s.Do("wait 2.4");
            Assert.Equal(3, Level().boulders.Count(b => b.gameObject.activeSelf));
            for (int asked = 0; asked < 3 + 4 + 5; asked++)
            {
                // The level index follows the question count: 0 for the first 3, 1 for the next 4
                // and 2 for the last 5. After the 12th answer it becomes 3.
                Assert.Equal(asked < 3 ? 0 : asked < 7 ? 1 : 2, game.currentLevelIndex);
                s.Do("click " + Boulder(true).name, "wait 1.6");
            }
            Assert.Equal(1, game.result);
            Assert.Equal(3, game.currentLevelIndex);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void ThirdWrongBoulderLosesWithoutRebuilding()
        {
            Session s = new Session("ExplodeBolders", 2);
            ExplodeBoldersLevelManager game = s.Get<ExplodeBoldersLevelManager>();
            s.Do("wait 0.5");
            s.Do("click " + Boulder(false).name);
            // The second click comes while the first boulder is still exploding, so only one life
            // is lost.
            s.Do("click " + Boulder(false).name, "wait 3.4"); // refused while the first one explodes
            Assert.Equal(2, game.lifeHUD.lifes);
            // Two more mistakes take the last two lives.
            for (int n = 0; n < 2; n++) s.Do("wait 0.5", "click " + Boulder(false).name, "wait 3.4");
            Assert.Equal(0, game.result);
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(2, Level().boulders.Count(b => b.gameObject.activeSelf)); // no rebuild after the loss
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
