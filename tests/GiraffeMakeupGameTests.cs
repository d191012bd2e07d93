/*
 * This test walks through the giraffe makeup flow. Clicks do nothing until a category tray is
 * open, and "done" is ignored until something is worn. Opening the glasses tray slides the item
 * holder to x 8.11 and shows that category's icon alone. Picking an item puts it on the giraffe
 * and dims the worn one to alpha 0.4. Closing the tray slides the holder back to 11.15 and brings
 * every icon back.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GiraffeMakeupGameTests
    {
        /// <summary>
        /// Each item holder is a sequence of categories whose current child is itself a sequence of
        /// items; this returns the renderer of the item shown.
        /// </summary>
        static SpriteRenderer Shown(ObjectSequence holder)
        {
            return holder.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<SpriteRenderer>();
        }

        [Fact]
        public void TrayOpensItemIsWornAndDimmedTrayClosesWinButtonWinsOnlyAfterAChoice()
        {
            Session s = new Session("GiraffeMakeupGame");
            GiraffeMakeupGame game = s.Get<GiraffeMakeupGame>();
            ObjectSequence glasses = game.giraffeObjects[1];
            // Clicks made before any tray is open change nothing.
            s.Do("click done", "click item2"); // nothing chosen yet; the tray is closed
            Assert.False(game.gameIsDead);
            Assert.DoesNotContain(game.giraffeObjects, g => g.gameObject.activeSelf);

            // item2 is clicked while the tray is still sliding, so the glasses stay off.
            s.Do("click glasses", "click item2"); // the tray is still sliding in
            Assert.False(glasses.gameObject.activeSelf);
            s.Do("wait 1");
            Assert.Equal(8.11f, game.mainIemsHolder.position.x, 3);
            Assert.Equal(new[] { false, true, false }, game.icons.Select(i => i.activeSelf));
            // Every holder shows category 1, the glasses, and together they hold items 0, 1 and 2.
            Assert.Equal(new uint[] { 1, 1, 1 }, game.itemHolders.Select(h => h.CurrentChildIndex));
            Assert.Equal(new uint[] { 0, 1, 2 }, game.itemHolders.Select(h => h.CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex));

            // Of the two picks, the last one is kept, so the glasses show index 2.
            s.Do("click item2", "click item3");
            Assert.True(glasses.gameObject.activeSelf);
            Assert.Equal(2u, glasses.CurrentChildIndex);
            // Only the worn item is dimmed.
            Assert.Equal(new[] { 1f, 1f, 0.4f }, game.itemHolders.Select(h => Shown(h).color.a));
            Assert.False(game.gameIsDead);

            s.Do("click glasses", "wait 1");
            Assert.Equal(11.15f, game.mainIemsHolder.position.x, 3);
            Assert.All(game.icons, i => Assert.True(i.activeSelf && i.transform.parent == null));
            s.Do("click hat", "wait 1"); // another category: nothing of it worn, nothing dimmed
            Assert.Equal(new[] { 1f, 1f, 1f }, game.itemHolders.Select(h => Shown(h).color.a));
            s.Do("click done");
            Assert.True(game.gameIsDead);
            Assert.Equal(1, game.result);
            Assert.Contains("Game over: won", s.Log);
        }
    }
}
