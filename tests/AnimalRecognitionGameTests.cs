/*
 * Plays the animal recognition scene through a Session of scripted clicks and waits, then checks
 * the game's fields and its log. One test wins three rounds after a single mistake, and the other
 * spends every life. The right animal is read back from the log and the wrong ones are the other
 * shown names, so the tests hold whatever animals a round draws.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AnimalRecognitionGameTests
    {
        // The animal that makes the sound is named in the log when the animals show.
        static string Right(Session s) { return s.Log.Split('\n').Last(l => l.StartsWith("Animalul corect este : ")).Substring(23).Trim(); }

        /// <summary>
        /// Names of the objects the animal slots currently show; these are the names the click
        /// commands are built from.
        /// </summary>
        static string[] Shown(AnimalRecognitionGame game) { return game.Animals.Select(a => a.CurrentChild.name).ToArray(); }

        [Fact]
        public void RightAnimalsWinAfterOneMistake()
        {
            Session s = new Session("AnimalRecognitionGame", 1);
            AnimalRecognitionGame game = s.Get<AnimalRecognitionGame>();
            // The sound frame's second child carries the animator whose enabled flag the test
            // reads as the sound playing.
            Animator lines = game.CadruSound.transform.GetChild(1).GetComponent<Animator>();
            for (int round = 0; round < 3; round++)
            {
                s.Do("click waves", "wait 1.5");
                string right = Right(s);
                Assert.Equal(new Vector3(0, 1, 0), game.CadruSound.transform.parent.position); // the frame came in
                Assert.True(lines.enabled); // the sound plays as it arrives
                // In round 0 the sound has run 1.5 + 2 = 3.5 s since the waves were clicked and is
                // expected to be over. The speaker replays it, and the one wrong animal is the
                // only life lost, leaving 2.
                if (round == 0)
                {
                    s.Do("wait 2");
                    Assert.False(lines.enabled); // the sound is over
                    s.Do("click speaker");
                    Assert.True(lines.enabled); // played again
                    s.Do("click " + Shown(game).First(n => n != right));
                }
                s.Do("click " + right, "wait 3");
            }
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Equal(3, game.Asked);
            Assert.Equal(2, game.lifeHUD.lifes);
            Assert.Contains("Game over: won", s.Log);
        }

        [Fact]
        public void WrongAnimalCostsOneLifeOnceAndTheLastLifeLoses()
        {
            Session s = new Session("AnimalRecognitionGame", 2);
            AnimalRecognitionGame game = s.Get<AnimalRecognitionGame>();
            // The life count of 1 after two distinct wrong animals below shows that this click,
            // made before the waves, cost nothing.
            s.Do("click " + Shown(game)[0]); // hidden animals before the waves: nothing
            s.Do("click waves", "wait 1.5");
            string[] wrong = Shown(game).Where(n => n != Right(s)).ToArray();
            // The first wrong animal clicked twice counts once and the second costs another life,
            // so 3 lives drop to 1.
            s.Do("click " + wrong[0], "click " + wrong[0], "click " + wrong[1]);
            Assert.Equal(1, game.lifeHUD.lifes);
            s.Do("click " + Right(s), "wait 3", "click waves", "wait 1.5");
            s.Do("click " + Shown(game).First(n => n != Right(s)));
            Assert.Equal(0, game.lifeHUD.lifes);
            Assert.Equal(0, game.result);
            Assert.Equal(1, game.Asked);
            Assert.Contains("Game over: lost", s.Log);
        }
    }
}
