using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AwakensTheJackalsScriptTests
    {
        // Taps the megaphone when it points at `angle` (left positive), and again when the bar shows `waves` waves.
        static void Shoot(Session s, AwakensTheJackalsScript game, float angle, int waves)
        {
            for (int i = 0; i < 600 && System.Math.Abs(Signed(game.Portavoce.transform.eulerAngles.z) - angle) > 4; i++) s.Do("wait 0.02");
            s.Do("click megaphone");
            float aim = game.Portavoce.transform.eulerAngles.z;
            for (int i = 0; i < 600 && Mathf.Floor(game.barr.transform.localScale.x * 10) != waves; i++) s.Do("wait 0.02");
            Assert.Equal(aim, game.Portavoce.transform.eulerAngles.z); // the first tap stopped the swing
            s.Do("click megaphone", "wait " + (5 + waves / 2)); // waves out, then the swing again after 1.5 s
        }

        static float Signed(float z) { return z > 180 ? z - 360 : z; }

        [Fact]
        public void WavesWakeAllJackalsAfterAMiss()
        {
            Session s = new Session("AwakensTheJackalsScript", 1);
            AwakensTheJackalsScript game = s.Get<AwakensTheJackalsScript>();
            ObjectSequence[] jackals = Engine.Objects.Where(o => o.name.StartsWith("Sacali")).Select(o => o.GetComponent<ObjectSequence>()).ToArray();
            Shoot(s, game, 0, 3); // too short for the jackal straight ahead
            Assert.Contains("you still have to wake up 3 jackals", s.Log);
            Shoot(s, game, 0, 7);
            Shoot(s, game, 30, 5);
            Assert.Equal(2, game.wokeUpJackalsIndex);
            Shoot(s, game, -25, 9);
            Assert.All(jackals, j => Assert.Equal(1u, j.CurrentChildIndex));
            Assert.Equal(3, game.wokeUpJackalsIndex);
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Contains("Game over: won", s.Log);
        }
    }
}
