/*
 * These tests tap zebras by name. A zebra whose sequence shows child 0 counts as smiling, and any
 * higher index counts as sad. Tapping every sad zebra after one smiling one wins with two lives
 * left. Tapping the same smiling zebra twice costs only one life, and three different smiling
 * zebras lose.
 */
using System.Linq;
using EduUtils.Interface;
using EduUtils.Visual;
using Xunit;

namespace Tests
{
    public class MakeZebrasHappyTests
    {
        [Fact]
        public void SadZebrasTappedWinAfterOneMistake()
        {
            Session s = new Session("MakeZebrasHappy");
            MakeZebrasHappy game = s.Get<MakeZebrasHappy>();
            var shown = game.zebras.Where(z => z.gameObject.activeInHierarchy).ToList();
            s.Do("click " + shown.First(z => z.CurrentChildIndex == 0).name);
            // The sad set is listed before tapping, so the taps cannot change which zebras are
            // visited.
            foreach (ObjectSequence z in shown.Where(z => z.CurrentChildIndex > 0).ToList()) s.Do("click " + z.name);
            s.Do("wait 2");
            Assert.Equal(1, game.result);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void SmilingZebraCostsOneLifeOnceAndThreeLose()
        {
            Session s = new Session("MakeZebrasHappy");
            MakeZebrasHappy game = s.Get<MakeZebrasHappy>();
            var smiling = game.zebras.Where(z => z.gameObject.activeInHierarchy && z.CurrentChildIndex == 0).ToList();
            // The test relies on exactly three smiling zebras at the start.
            Assert.Equal(3, smiling.Count);
            s.Do("click " + smiling[0].name, "click " + smiling[0].name);
            Assert.Equal(2, game.lifeHUD.lifes);
            s.Do("click " + smiling[1].name, "click " + smiling[2].name);
            Assert.Equal(0, game.result);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
