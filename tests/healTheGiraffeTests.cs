/*
 * Plays the giraffe healing scene. Every open wound gets three passes in a fixed order: sponge,
 * then cream, then bandage. The open wounds are the active children of Wound. The counters index
 * and step track the sponge and cream passes, and a tool used out of turn is refused without
 * locking clicks. The win arrives one second after the last bandage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class healTheGiraffeTests
    {
        [Fact]
        public void WoundsSpongedCreamedAndBandagedInTurnWin()
        {
            Session s = new Session("healTheGiraffe");
            healTheGiraffe game = s.Get<healTheGiraffe>();
            // The open wounds are the active children of Wound; there are maxWoundsIndex of them,
            // between 4 and 6.
            GameObject[] open = Enumerable.Range(0, game.Wound.transform.childCount).Select(i => game.Wound.transform.GetChild(i).gameObject)
                .Where(w => w.activeSelf).ToArray();
            string[] wounds = open.Select(w => w.name).ToArray();
            Assert.Equal(game.maxWoundsIndex, wounds.Length);
            Assert.InRange(wounds.Length, 4, 6);

            s.Do("click cream", "click bandage", "click " + wounds[0]); // refused: nothing washed yet
            Assert.True(game.canClick);
            s.Do("click sponge");
            // Each sponged wound raises index, which ends equal to the wound count.
            foreach (string w in wounds) s.Do("click " + w, "wait 2.6");
            Assert.Equal(wounds.Length, game.index);
            s.Do("wait 1", "click bandage"); // refused: nothing creamed yet
            Assert.True(game.canClick);
            s.Do("click sponge", "click cream");
            // With the cream picked, canClick reads false.
            Assert.False(game.canClick);
            // Each creamed wound raises step, which ends equal to the wound count.
            foreach (string w in wounds) s.Do("click " + w, "wait 3.8");
            Assert.Equal(wounds.Length, game.step);
            s.Do("wait 1", "click cream"); // refused: the cream pass reset the wash counter
            Assert.Equal(0, game.index);
            Assert.True(game.canClick);
            s.Do("click bandage");
            // Bandages need only a short wait per wound.
            foreach (string w in wounds) s.Do("click " + w, "wait 0.6");
            Assert.Equal(-1, game.result); // the win comes a second after the last bandage
            s.Do("wait 1");
            Assert.Equal(1, game.result);
            Assert.True(game.gameIsDead);
            Assert.All(open, w => Assert.True(w.transform.GetChild(0).GetChild(0).gameObject.activeSelf)); // each shows its plaster
            Assert.Contains("Game over: won", s.Log);
        }
    }
}
