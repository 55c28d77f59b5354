/*
 * Drives five physics games through PhysicsGameTest, which adds two scene reads: a named object's
 * position, and whether an active object has that name. Tests act with mouse moves, presses,
 * releases, clicks and key holds. They then let game time pass, either for a fixed time or with
 * WaitUntil until a log count or position is reached, and check printed lines, lives and
 * positions. As in the other game tests, the right play ends with status 1 and three failures end
 * with status 0.
 */
using System;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace PhysicsGames
{
    /// <summary>
    /// Base of the tests of the games that move things by physics (bounce, fly, fall, shoot: HappyParrot, Hedgehod,
    /// SquirrelPuzzle, PaintBall, FlappyCrocodile): reading what is on screen.
    /// </summary>
    public abstract class PhysicsGameTest : GameTest
    {
        /// <summary>
        /// Player.Find looks the object up by name; the test fails if it is not there.
        /// </summary>
        protected static Vector3 At(string name) => Player.Find(name).transform.position;

        /// <summary>
        /// FindObjectsOfType&lt;GameObject&gt; returns only active objects, so a deactivated object
        /// counts as not shown.
        /// </summary>
        protected static bool Shown(string name) => UnityEngine.Object.FindObjectsOfType<GameObject>().Any(go => go.name == name);
    }

    /// <summary>Bounce on the board, the fan blows the parrot into the chain, the bomb clears the spikes, a swipe drops it.</summary>
    public class HappyParrotTests : PhysicsGameTest
    {
        /// <summary>Clicks the fan as the parrot rises from a bounce, and waits until the chain has carried it over the spikes.</summary>
        void BlowIntoChain(Player p)
        {
            // The bounce count is taken before waiting so that only a new bounce ends the wait,
            // and the fan is clicked as the parrot rises. The method then waits until the chain
            // reaches x 4.
            int bounces = Count("sound: board");
            WaitUntil(p, () => Count("sound: board") > bounces);
            p.Click("Fan");
            WaitUntil(p, () => At("Chain").x >= 4);
        }

        static void Swipe(Player p)
        {
            // A swipe is a drag from (3, 2) to (5, 2) with the button held.
            p.MoveMouse(new Vector3(3, 2));
            p.Press();
            p.MoveMouse(new Vector3(5, 2));
            p.Release();
        }

        [Fact]
        public void Bomb_then_cut_drops_the_parrot_through_the_star_to_the_finish()
        {
            Player p = Start("HappyParrotMainScript");
            BlowIntoChain(p);
            // The parrot hangs from the chain once it is parented under Hook.
            Assert.Equal("Hook", Player.Find("papagal").transform.parent.name);
            // The bomb button is given two seconds to play its sound and remove the spikes before
            // the swipe drops the parrot.
            p.Click("Button");
            p.Wait(2);
            Assert.True(Logged("sound: bomb"));
            Assert.False(Shown("Spikes"));
            Swipe(p);
            p.Wait(2);
            AssertEnd(1);
            Assert.Equal(3, Count("sound: star")); // the two stars, then the finish
            Assert.True(Logged("END GAME GOOD!"));
            AssertNoExceptions();
        }

        [Fact]
        public void Spikes_cost_one_life_and_rebuild_the_level_from_the_checkpoint()
        {
            Player p = Start("HappyParrotMainScript");
            BlowIntoChain(p);
            // Without the bomb, the swipe drops the parrot onto the spikes.
            Swipe(p);
            WaitUntil(p, () => Logged("sound: bad"));
            p.Wait(1);
            Assert.Equal(1, Count("sound: bad"));
            Assert.Equal(2, Lives(p, "lifeHUD"));
            Assert.True(Shown("Spikes"));
            // The checkpoint puts the parrot back at x -6.5 with no parent, and the chain back at
            // x -1.
            Assert.Equal(-6.5f, At("papagal").x);
            Assert.Null(Player.Find("papagal").transform.parent);
            Assert.Equal(-1, At("Chain").x);
        }

        [Fact]
        public void Three_falls_on_the_spikes_lose()
        {
            Player p = Start("HappyParrotMainScript");
            for (int i = 0; i < 3; i++)
            {
                BlowIntoChain(p);
                Swipe(p);
                // i is read when the lambda runs, so each pass waits for bad sound number i + 1.
                WaitUntil(p, () => Count("sound: bad") > i);
            }
            AssertEnd(0);
            Assert.True(Logged("END GAME BAD!"));
        }

        [Fact]
        public void Reload_frees_the_parrot_and_rebuilds_the_level_at_no_cost()
        {
            Player p = Start("HappyParrotMainScript");
            BlowIntoChain(p);
            // Reload frees and moves the parrot at once, but the chain is only seen back at x -1
            // after a tenth of a second.
            p.Click("Reload");
            Assert.Null(Player.Find("papagal").transform.parent);
            Assert.Equal(new Vector3(-6.5f, 3.3f), At("papagal"));
            p.Wait(0.1f);
            Assert.Equal(-1, At("Chain").x);
            Assert.Equal(3, Lives(p, "lifeHUD"));
        }

        [Fact]
        public void Without_the_fan_the_parrot_keeps_bouncing_in_place()
        {
            Player p = Start("HappyParrotMainScript");
            // Eight seconds with no fan give at least three bounces, all at x -6.5.
            p.Wait(8);
            Assert.True(Count("sound: board") >= 3);
            Assert.Equal(-6.5f, At("papagal").x);
            Assert.Null(Player.Find("papagal").transform.parent);
        }
    }

    /// <summary>The hedgehog flies the dotted curve: level 0's gate directly, level 1's off the trampoline.</summary>
    public class HedgehodTests : PhysicsGameTest
    {
        /// <summary>
        /// Aims at a point, then presses and releases at once, and waits 2.5 s by default for the
        /// flight to end.
        /// </summary>
        static void Shoot(Player p, float x, float y, float wait = 2.5f)
        {
            p.MoveMouse(new Vector3(x, y));
            p.Press();
            p.Release();
            p.Wait(wait);
        }

        [Fact]
        public void The_gate_then_the_trampoline_to_the_gate_win()
        {
            Player p = Start("HedgehodManager");
            // Aiming at (4, 3) reaches the gate on level 0. One second later the hedgehog is back
            // at its start and level 1 is current.
            Shoot(p, 4, 3);
            Assert.Equal(1, Lines("good"));
            p.Wait(1);
            Assert.Equal(new Vector3(-7.41f, -4.39f), At("Hedgehog"));
            Assert.Equal(1, ((global::HedgehodManager)p.Game).levels.CurrentChildIndex);
            Shoot(p, 4, 3);
            p.Wait(1);
            AssertEnd(1);
            Assert.Equal(2, Lines("good"));
            Assert.Equal(0, Lines("bad"));
            AssertNoExceptions();
        }

        [Fact]
        public void The_rock_costs_one_life_and_puts_the_hedgehog_back_ready()
        {
            Player p = Start("HedgehodManager");
            // Aiming at (0, 5) hits the rock.
            Shoot(p, 0, 5);
            Assert.Equal(1, Lines("bad"));
            Assert.Equal(2, Lives(p, "life"));
            Assert.Equal(new Vector3(-7.41f, -4.39f), At("Hedgehog"));
            Shoot(p, 4, 3);
            Assert.Equal(1, Lines("good"));
        }

        [Fact]
        public void Three_rocks_lose()
        {
            Player p = Start("HedgehodManager");
            for (int i = 0; i < 3; i++)
            {
                Shoot(p, 0, 5);
            }
            AssertEnd(0);
            Assert.True(Logged("End Game Bad"));
        }

        [Fact]
        public void After_a_miss_only_the_reload_button_gives_a_new_swing()
        {
            Player p = Start("HedgehodManager");
            p.Click("Reload");
            p.Wait(2);
            Assert.Equal(new Vector3(-7.41f, -4.39f), At("Hedgehog"));
            // Aiming at (8, -2) misses and sends the hedgehog past x 9.
            Shoot(p, 8, -2);
            Vector3 away = At("Hedgehog");
            Assert.True(away.x > 9);
            // A second press after a miss does not reset the hedgehog: it keeps flying further to
            // the right.
            Shoot(p, 5, 1);
            Assert.True(At("Hedgehog").x > away.x);
            p.Click("Reload");
            Assert.Equal(new Vector3(-7.41f, -4.39f), At("Hedgehog"));
            Shoot(p, 4, 3);
            Assert.Equal(1, Lines("good"));
        }

        [Fact]
        public void Dots_show_the_path_only_while_the_button_is_held_and_the_hedgehog_flies_it()
        {
            Player p = Start("HedgehodManager");
            p.MoveMouse(new Vector3(0, 0));
            p.Press();
            // While the button is held, seven dot clones show the path, sorted here by x.
            Vector3[] dots = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.name == "Dot(Clone)")
                .Select(go => go.transform.position).OrderBy(d => d.x).ToArray();
            Assert.Equal(7, dots.Length);
            p.Release();
            // The dots are gone one frame after release.
            p.Frame();
            Assert.False(Shown("Dot(Clone)"));
            // The fifth dot is where the curve is half a second into the flight.
            WaitUntil(p, () => At("Hedgehog").x >= dots[4].x);
            // When the hedgehog passes the fifth dot's x, its height is within 0.3 of that dot.
            Assert.True(Mathf.Abs(At("Hedgehog").y - dots[4].y) < 0.3f);
        }
    }

    /// <summary>Start drops the characters onto the lines drawn under them; with no line the squirrel falls in the mud.</summary>
    public class SquirrelPuzzleTests : PhysicsGameTest
    {
        /// <summary>
        /// Arguments come in x, y pairs: the first pair is the press point and each later pair is a
        /// move. Drag(p, 2.2f, 1.3f, 7.5f, -0.2f) presses at (2.2, 1.3), moves to (7.5, -0.2) and
        /// releases. An odd count reads past the end of the array.
        /// </summary>
        static void Drag(Player p, params float[] xy)
        {
            p.MoveMouse(new Vector3(xy[0], xy[1]));
            p.Press();
            for (int i = 2; i < xy.Length; i += 2)
            {
                p.MoveMouse(new Vector3(xy[i], xy[i + 1]));
            }
            p.Release();
        }

        /// <summary>Level 0: a line from under the squirrel to the acorn, one from under the rhino to the mud.</summary>
        void WinLevel0(Player p)
        {
            Drag(p, 2.2f, 1.3f, 7.5f, -0.2f);
            Drag(p, -3.5f, 1.3f, 1.5f, -1.5f);
            // Each drawing leaves both a Line and an Edge clone.
            Assert.True(Shown("Line(Clone)") && Shown("Edge(Clone)"));
            p.Click("Start");
            WaitUntil(p, () => Logged("Level Complete"));
        }

        [Fact]
        public void Rhino_in_the_mud_and_squirrel_at_the_acorn_then_the_zebra_mark_win()
        {
            Player p = Start("SquirrelPuzzleManager");
            WinLevel0(p);
            Assert.True(Logged("Squirrel GOOD") && Logged("Rhino GOOD"));
            WaitUntil(p, () => Logged("NEXT LEVEL EVENT"));
            // The next level starts with no edges left over from level 0.
            Assert.False(Shown("Edge(Clone)"));
            Drag(p, 2.2f, 1.3f, 7.5f, -0.2f);
            Drag(p, -0.5f, 1.3f, 2, -1);
            // Level 1 needs three lines.
            Drag(p, -2.5f, 1.3f, -6.6f, -0.7f);
            p.Click("Start");
            p.Wait(5);
            AssertEnd(1);
            Assert.Equal(2, Count("Level Complete"));
            // A win requires the zebra's Mark to be triggered and no character to fall out.
            Assert.True(Player.Find("Mark").GetComponent<Zebra>().IsTriggered);
            Assert.Equal(0, Count("Fall out"));
            AssertNoExceptions();
        }

        [Fact]
        public void Start_with_no_line_drops_the_squirrel_in_the_mud_for_one_life_and_resets_the_level()
        {
            Player p = Start("SquirrelPuzzleManager");
            p.Click("Start");
            WaitUntil(p, () => Logged("Fall out squirrel"));
            Assert.Equal(1, Count("sound: bad"));
            Assert.Equal(2, Lives(p, "life"));
            // The reset puts the squirrel back at (3, 2.5) and restores the acorn, and the level
            // can still be won afterwards.
            Assert.Equal(new Vector3(3, 2.5f), At("squirrel"));
            Assert.True(Shown("Acorn"));
            WinLevel0(p);
        }

        [Fact]
        public void Zebra_in_the_mud_falls_out_once_and_costs_one_life()
        {
            Player p = Start("SquirrelPuzzleManager");
            WinLevel0(p);
            WaitUntil(p, () => Logged("NEXT LEVEL EVENT"));
            // Level 0's two lines used on level 1 drop only the zebra into the mud, and that is
            // logged once.
            Drag(p, 2.2f, 1.3f, 7.5f, -0.2f);
            Drag(p, -3.5f, 1.3f, 1.5f, -1.5f);
            p.Click("Start");
            WaitUntil(p, () => Logged("Fall out zebra"));
            Assert.Equal(new[] { "Fall out zebra" }, Log.Where(l => l.StartsWith("Fall out")));
            Assert.Equal(1, Count("sound: bad"));
            Assert.Equal(2, Lives(p, "life"));
        }

        [Fact]
        public void Three_falls_in_the_mud_lose()
        {
            Player p = Start("SquirrelPuzzleManager");
            for (int i = 0; i < 3; i++)
            {
                p.Click("Start");
                // p.Ended lets the last wait finish even if the game ends before the wait starts.
                // Without it, WaitUntil would assert on a game that has already ended.
                WaitUntil(p, () => Count("Fall out squirrel") > i || p.Ended);
            }
            AssertEnd(0);
            Assert.True(Logged("End Game Bad"));
        }

        [Fact]
        public void Restart_clears_the_lines_and_puts_the_characters_back()
        {
            Player p = Start("SquirrelPuzzleManager");
            // After a line is drawn under the rhino, 0.5 s of play puts it below y 2.
            Drag(p, -5, 1, 0, -1);
            p.Click("Start");
            p.Wait(0.5f);
            Assert.True(At("rhino").y < 2);
            p.Click("Restart");
            // One frame lets Restart take effect before the checks.
            p.Frame();
            Assert.True(Logged("Restart"));
            Assert.False(Shown("Line(Clone)") || Shown("Edge(Clone)"));
            Assert.Equal(new Vector3(-3, 2.5f), At("rhino"));
            p.Wait(2);
            // The rhino stays at its start two seconds later, so Restart also stops the drop.
            Assert.Equal(new Vector3(-3, 2.5f), At("rhino"));
            Assert.Equal(3, Lives(p, "life"));
        }
    }

    /// <summary>The gun fires at the clicked box; a box shows a good word when its word group is "good".</summary>
    public class PaintBallTests : PhysicsGameTest
    {
        /// <summary>
        /// Casts the running game to PaintBallMain to read its boxes.
        /// </summary>
        static Transform[] Boxes(Player p) => ((global::PaintBallMain)p.Game).Boxes;

        /// <summary>
        /// Child 4 of a box holds its word sequence, and a box counts as good when the current
        /// child of that sequence is named "good".
        /// </summary>
        static bool IsGood(Transform box) => box.GetChild(4).GetComponent<ObjectSequence>().CurrentChild.name == "good";

        /// <summary>Shoots a box and waits until the gun may fire again.</summary>
        static void Shoot(Player p, Transform box)
        {
            p.Click(box.gameObject);
            // Waits 0.7 s after shooting a good box and 1.6 s after a bad one before the gun is
            // used again.
            p.Wait(IsGood(box) ? 0.7f : 1.6f);
        }

        [Fact]
        public void Shooting_every_bad_box_of_three_rounds_wins()
        {
            Player p = Start("PaintBallMain");
            for (int round = 0; round < 3; round++)
            {
                // ToArray takes the bad boxes once per round, so boxes being hidden does not
                // change the list while it is being shot.
                foreach (Transform box in Boxes(p).Where(b => !IsGood(b)).ToArray())
                {
                    Shoot(p, box);
                }
                p.Wait(0.6f);
            }
            AssertEnd(1);
            Assert.Equal(3, Count("Good....Load next round!"));
            Assert.Equal(0, Count("sound: bad"));
            Assert.Equal(3, Lives(p, "lifeHUD"));
            AssertNoExceptions();
        }

        [Fact]
        public void A_good_box_costs_a_life_once_and_stays()
        {
            Player p = Start("PaintBallMain");
            Transform good = Boxes(p).First(IsGood);
            Shoot(p, good);
            Shoot(p, good);
            Assert.Equal(1, Count("sound: bad"));
            Assert.Equal(2, Lives(p, "lifeHUD"));
            Assert.True(good.gameObject.activeSelf);
            // A good box that was shot stays active at x 5.
            Assert.Equal(5, good.position.x);
        }

        [Fact]
        public void A_bad_box_is_knocked_away_and_hidden_with_its_paint()
        {
            Player p = Start("PaintBallMain");
            Transform bad = Boxes(p).First(b => !IsGood(b));
            p.Click(bad.gameObject);
            p.Wait(0.8f);
            // 0.8 s after the shot, the bad box is past x 6 with its paint (child 3) showing, and
            // 0.8 s later it is hidden.
            Assert.True(bad.position.x > 6);
            Assert.True(bad.GetChild(3).gameObject.activeSelf);
            p.Wait(0.8f);
            Assert.False(bad.gameObject.activeSelf);
        }

        [Fact]
        public void Shooting_the_good_boxes_of_each_round_loses()
        {
            // Seed 2. OrderBy puts false before true, so the good boxes of each round are shot
            // first.
            Player p = Start("PaintBallMain", 2);
            while (!p.Ended)
            {
                foreach (Transform box in Boxes(p).OrderBy(b => !IsGood(b)).ToArray())
                {
                    Shoot(p, box);
                }
                p.Wait(0.6f);
            }
            AssertEnd(0);
            Assert.Equal(3, Count("sound: bad"));
        }
    }

    /// <summary>Sky objects 0 to 5 stand at x = -4, 4, -2.5, 5.5, -5.5, 2.5 and reach the crocodile every 3 s from 3.4 s on.</summary>
    public class FlappyCrocodileTests : PhysicsGameTest
    {
        /// <summary>
        /// Same order as the Thing0 to Thing5 objects.
        /// </summary>
        static readonly float[] Xs = { -4, 4, -2.5f, 5.5f, -5.5f, 2.5f };

        /// <summary>
        /// The name of the object's current kind, such as "food" or "cloud".
        /// </summary>
        static string Kind(int thing) => Player.Find("Thing" + thing).GetComponent<ObjectSequence>().CurrentChild.name;

        static void MoveTo(Player p, float x)
        {
            float dx = x - At("Croco").x;
            // The hold time assumes 5 units per second. From x 0 to -4 the left arrow is held for
            // 0.8 s.
            p.Key(dx < 0 ? KeyCode.LeftArrow : KeyCode.RightArrow, Mathf.Abs(dx) / 5);
        }

        [Fact]
        public void Eating_the_food_and_keeping_clear_until_the_bar_fills_wins()
        {
            // Calls Player.Start directly so the bar can be lowered by 1 before the first frame
            // runs.
            Player p = Player.Start("FlappyCrocodileGame", 7);
            Player.Find("Bar").transform.position += new Vector3(0, -1);
            p.Frame();
            int food = Enumerable.Range(0, 6).Count(i => Kind(i) == "food");
            Assert.True(food > 1);
            for (int i = 0; i < 6; i++)
            {
                // Object i arrives at 3i + 3.4 s. For food, the crocodile starts moving at 3i +
                // 1.6 s and returns to x 0 at 3i + 4 s. For i = 2 that means a move at 7.6 s, the
                // food at 9.4 s and the return at 10 s.
                WaitUntil(p, () => Time.time >= 3 * i + 1.6f);
                if (Kind(i) == "food")
                {
                    MoveTo(p, Xs[i]);
                    WaitUntil(p, () => Time.time >= 3 * i + 4);
                    MoveTo(p, 0);
                }
            }
            p.Wait(3);
            AssertEnd(1);
            Assert.Equal(food, Count("Good!"));
            Assert.Equal(food, Count("sound: good"));
            Assert.Equal(3, Lives(p, "lifeHUD"));
            // When the bar is full, the indicator stands at the End marker's height.
            Assert.Equal(At("End").y, At("Indicator").y, 3);
            AssertNoExceptions();
        }

        [Fact]
        public void A_cloud_shocks_once_even_when_met_again()
        {
            Player p = Start("FlappyCrocodileGame");
            // With the default seed 1, object 0 is a cloud.
            Assert.Equal("cloud", Kind(0));
            MoveTo(p, -4);
            WaitUntil(p, () => Logged("sound: bad"));
            Assert.True(Player.Find("Croco").transform.Find("Shocked").gameObject.activeSelf);
            // Leaving and coming back under the same cloud must not shock the crocodile again.
            MoveTo(p, -2);
            MoveTo(p, -4);
            p.Wait(1.5f);
            Assert.Equal(1, Count("sound: bad"));
            Assert.Equal(2, Lives(p, "lifeHUD"));
        }

        [Fact]
        public void Clouds_and_birds_take_the_three_lives()
        {
            Player p = Start("FlappyCrocodileGame");
            for (int i = 0; i < 3; i++)
            {
                Assert.NotEqual("food", Kind(i));
                // Each of the first three objects is a cloud or a bird. The crocodile moves under
                // it at 3i + 1.2 s and waits for bad sound number i + 1.
                WaitUntil(p, () => Time.time >= 3 * i + 1.2f);
                MoveTo(p, Xs[i]);
                WaitUntil(p, () => Count("sound: bad") > i);
            }
            AssertEnd(0);
            Assert.True(Logged("End Game Bad"));
        }
    }
}
