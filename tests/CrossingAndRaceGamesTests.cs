/*
 * Exercises five crossing and race games through the GameTest base: each test starts a game by
 * name, drives it with clicks, key holds and waits, then checks the exact printed lines, the lives
 * on a LifeHUD field and the final die line. Each class has small helpers that query the live
 * scene on every call (open boards, unchecked signs, stones, rising flags), because every click
 * changes what is on screen. Win tests play the right answers until the game ends with status 1.
 * Loss tests give three wrong answers and expect status 0.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.Events;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The games where Tarzan crosses row by row on the right words or signs (bridge, rocks, polite signs) or races
// (car race, banana race).
namespace CrossingAndRaceGames
{
    /// <summary>
    /// The current row is the lowest row number among boards that still have children, so it moves
    /// up as each row is crossed.
    /// </summary>
    public class BridgeWordsManagerTests : GameTest
    {
        /// <summary>The boards that still carry words; the lowest of their rows is the one to cross.</summary>
        static BridgeBoardWords[] Open() =>
            Object.FindObjectsOfType<BridgeBoardWords>().Where(b => b.transform.childCount > 0).ToArray();

        /// <summary>The board of the current row that shows the asked group (right) or its pair.</summary>
        static GameObject Board(bool right, int ahead = 0)
        {
            // Open() is queried again here so the row reflects the last click; ahead 1 picks the
            // row above the current one. Min throws on an empty sequence, so this fails once every
            // board is cleared.
            int row = Open().Min(b => b.row) + ahead;
            // A goodQuestionIndex of 0 or more marks the right board and a negative one its pair;
            // Single fails unless the row has exactly one board of the asked kind.
            return Open().Single(b => b.row == row && (b.goodQuestionIndex >= 0) == right).gameObject;
        }

        [Fact]
        public void Crossing_the_rows_of_both_sets_wins()
        {
            // Plays both sets: four rows, then five more after the second set appears, so 4 + 5 =
            // 9 good lines and no bad one.
            Player p = Start("BridgeWordsManager");
            p.Wait(1);
            for (int i = 0; i < 4; i++)
            {
                // Board is evaluated on each pass because every right click clears that row and
                // the next row becomes current.
                p.Click(Board(true));
            }
            Assert.Equal(4, Lines("good"));
            // The three-second pause lets the second set come up before its rows are clicked.
            p.Wait(3);
            for (int i = 0; i < 5; i++)
            {
                p.Click(Board(true));
            }
            Assert.Equal(9, Lines("good"));
            AssertEnd(1);
            Assert.Equal(0, Lines("bad"));
            AssertNoExceptions();
        }

        [Fact]
        public void Row_one_crosses_itself_only_the_current_row_counts_and_a_wrong_board_costs_one_life()
        {
            // The current row starts at 2 and the foot at y -4, so row one is already crossed when
            // play begins.
            Player p = Start("BridgeWordsManager");
            p.Wait(1);
            Assert.Equal(2, Open().Min(b => b.row));
            // For floats, the third argument of Assert.Equal is the precision in decimal places.
            Assert.Equal(-4, Player.Find("Foot(Clone)").transform.position.y, 3);
            // A right board one row ahead must log neither good nor bad.
            p.Click(Board(true, 1));
            Assert.DoesNotContain(Log, l => l == "good" || l == "bad");
            GameObject wrong = Board(false);
            p.Click(wrong);
            // Clicking the same wrong board twice must log bad only once, so lives drop from three
            // to two.
            p.Click(wrong);
            Assert.Equal(1, Lines("bad"));
            Assert.Equal(2, Lives(p, "life"));
            GameObject right = Board(true);
            p.Click(right);
            Assert.Equal(1, Lines("good"));
            // After a right click the foot stands on that board (within 1e-3) and row 3 becomes
            // current.
            Assert.True(Vector3.Distance(right.transform.position, Player.Find("Foot(Clone)").transform.position) < 1e-3f);
            Assert.Equal(3, Open().Min(b => b.row));
        }

        [Fact]
        public void Three_wrong_boards_lose()
        {
            Player p = Start("BridgeWordsManager");
            p.Wait(1);
            // Each pass clicks a wrong board, then a right one only if the game is still running.
            // The third wrong click ends the game, so only two rights follow it.
            for (int i = 0; i < 3; i++)
            {
                p.Click(Board(false));
                if (!p.Ended)
                {
                    p.Click(Board(true));
                }
            }
            Assert.Equal(3, Lines("bad"));
            Assert.Equal(2, Lines("good"));
            AssertEnd(0);
        }
    }

    /// <summary>
    /// Words are named "row_column". In these tests "_1" is the right word of a row and "_2" is the
    /// other word.
    /// </summary>
    public class RockWordsManagerTests : GameTest
    {
        /// <summary>
        /// Looks words up by name among MouseEventSystem objects, so a word taken off the scene
        /// reports false.
        /// </summary>
        static bool Shown(string word) => Object.FindObjectsOfType<MouseEventSystem>().Any(m => m.name == word);

        [Fact]
        public void The_right_word_of_each_row_builds_the_sentences_and_wins()
        {
            Player p = Start("RockWordsManager");
            // Two questions of six rows each, with a 0.6 s pause after each click before the next
            // row is tried.
            for (int question = 0; question < 2; question++)
            {
                for (int row = 1; row <= 6; row++)
                {
                    p.Click($"{row}_1");
                    p.Wait(0.6f);
                }
                // The six right words stand side by side at the first word's spot.
                float[] xs = Enumerable.Range(1, 6).Select(r => Player.Find($"{r}_1").transform.position.x).ToArray();
                // The six right words line up at y 4 from x -7 in steps of 1.25, so word 6 sits at
                // -7 + 5 × 1.25 = -0.75.
                Assert.Equal(-7, xs[0], 3);
                Assert.All(xs.Zip(xs.Skip(1), (a, b) => b - a), d => Assert.Equal(1.25f, d, 3));
                Assert.All(Enumerable.Range(1, 6), r => Assert.Equal(4, Player.Find($"{r}_1").transform.position.y, 3));
                // The 1.5 s pause lets the second question load before its rows are clicked.
                p.Wait(1.5f);
            }
            // One good line per row: 2 × 6 = 12.
            Assert.Equal(12, Lines("good"));
            AssertEnd(1);
            Assert.Equal("idle_tarzan", Player.Find("Tarzan").GetComponent<Animator>().CurrentState);
            AssertNoExceptions();
        }

        [Fact]
        public void Only_the_current_row_counts_and_a_wrong_word_costs_one_life()
        {
            Player p = Start("RockWordsManager");
            p.Click("1_1");
            p.Wait(0.6f);
            // Row 3 is not current yet, so this click adds no good line.
            p.Click("3_1");
            Assert.Equal(1, Lines("good"));
            // Two clicks on the same wrong word cost one life in total and switch the animator to
            // the bad state.
            p.Click("2_2");
            p.Click("2_2");
            Assert.Equal(1, Lines("bad"));
            Assert.Equal(2, Lives(p, "life"));
            Assert.Equal("bad_tarzan", Player.Find("Tarzan").GetComponent<Animator>().CurrentState);
            p.Click("2_1");
            Assert.Equal(2, Lines("good"));
            Assert.False(Shown("2_2"));
            // The frame child marks the current row: it is off on the finished row 2 and on for
            // row 3.
            Assert.False(Player.Find("2_1").transform.Find("frame").gameObject.activeSelf);
            Assert.True(Player.Find("3_1").transform.Find("frame").gameObject.activeSelf);
        }

        [Fact]
        public void Three_wrong_words_lose()
        {
            Player p = Start("RockWordsManager");
            // Goes row by row until the game ends. The wrong word is clicked only if it is still
            // on screen, then the right word is clicked so the next row becomes current. The third
            // wrong word ends the game.
            for (int row = 1; !p.Ended; row++)
            {
                if (Shown($"{row}_2"))
                {
                    p.Click($"{row}_2");
                }
                if (!p.Ended)
                {
                    p.Click($"{row}_1");
                    p.Wait(0.6f);
                }
            }
            Assert.Equal(3, Lines("bad"));
            Assert.Equal(0, Lives(p, "life"));
            AssertEnd(0);
        }
    }

    public class TarzanPoliteSentencesGameTests : GameTest
    {
        /// <summary>
        /// `&lt;` binds tighter than `==`, so a sign counts as polite when its sentence index is
        /// below 10. Only UNCHECKED signs are returned, so clicked signs drop out.
        /// </summary>
        static Pancart[] Signs(bool polite) => Object.FindObjectsOfType<Pancart>()
            .Where(s => s.State == Pancart.PancartState.UNCHECKED && s.PancartSeqeunce.CurrentChildIndex < 10 == polite).ToArray();

        [Fact]
        public void Finding_the_ten_polite_signs_wins()
        {
            Player p = Start("TarzanPoliteSentencesGame");
            // Ten is only an upper bound on rounds; p.Ended stops the loop early. Each round shows
            // one to three polite signs, and the 3.3 s wait lets the next round appear.
            for (int round = 0; round < 10 && !p.Ended; round++)
            {
                Assert.InRange(Signs(true).Length, 1, 3);
                foreach (Pancart sign in Signs(true))
                {
                    p.Click(sign.gameObject);
                }
                p.Wait(3.3f);
            }
            // The whole game must log exactly ten good sentences and no bad one.
            Assert.Equal(10, Lines("Good sentence"));
            Assert.Equal(0, Lines("Bad sentence"));
            AssertEnd(1);
            AssertNoExceptions();
        }

        [Fact]
        public void A_rude_sign_costs_one_life_and_the_round_ends_with_its_last_polite_sign()
        {
            Player p = Start("TarzanPoliteSentencesGame");
            // Clicks the same rude sign twice: one bad line, lives 2, and the sign is marked BAD.
            Pancart rude = Signs(false)[0];
            p.Click(rude.gameObject);
            p.Click(rude.gameObject);
            Assert.Equal(1, Lines("Bad sentence"));
            Assert.Equal(2, Lives(p, "lifeHud"));
            Assert.Equal(Pancart.PancartState.BAD, rude.State);
            // The polite list is taken once, before clicking, so it stays fixed while the signs
            // change state.
            Pancart[] polite = Signs(true);
            foreach (Pancart sign in polite.Skip(1))
            {
                p.Click(sign.gameObject);
            }
            // The round must not end while one polite sign is still unclicked.
            Assert.False(Logged("All good sentences are found"));
            p.Click(polite[0].gameObject);
            Assert.Equal(1, Lines("All good sentences are found"));
            // Once the last polite sign is found, no unchecked rude sign is left.
            Assert.Empty(Signs(false));
            Assert.All(polite, s => Assert.Equal(Pancart.PancartState.GOOD, s.State));
        }

        [Fact]
        public void Hovering_a_sign_scales_its_sentence()
        {
            Player p = Start("TarzanPoliteSentencesGame");
            Pancart sign = Signs(true)[0];
            Transform sentence = sign.PancartSeqeunce.CurrentChild.transform;
            // After 0.3 s of hovering, the sentence grows to 1.02. Moving the mouse to (-7, -4)
            // brings it back to 1 with no wait.
            p.Hover(sign.gameObject);
            p.Wait(0.3f);
            Assert.Equal(1.02f, sentence.localScale.x, 3);
            p.MoveMouse(new Vector3(-7, -4));
            Assert.Equal(1, sentence.localScale.x, 3);
        }

        [Fact]
        public void Three_rude_signs_lose()
        {
            Player p = Start("TarzanPoliteSentencesGame");
            while (!p.Ended)
            {
                // TakeWhile is checked before each click, so clicking stops as soon as the game
                // ends partway through a list.
                foreach (Pancart sign in Signs(false).TakeWhile(_ => !p.Ended))
                {
                    p.Click(sign.gameObject);
                }
                foreach (Pancart sign in Signs(true).TakeWhile(_ => !p.Ended))
                {
                    p.Click(sign.gameObject);
                }
                p.Wait(3.3f);
            }
            Assert.Equal(3, Lines("Bad sentence"));
            AssertEnd(0);
        }
    }

    public class TarzanRaceGameTests : GameTest
    {
        /// <summary>
        /// Every SequenceMouseEvent in the scene is treated as a stone to tap.
        /// </summary>
        static GameObject[] Stones() => Object.FindObjectsOfType<SequenceMouseEvent>().Select(s => s.gameObject).ToArray();

        [Fact]
        public void Tapping_every_stone_for_four_loops_wins()
        {
            Player p = Start("TarzanRaceGame");
            int tapped = 0;
            while (!p.Ended)
            {
                // Every half second, clicks each stone present until the game ends and counts
                // every click in tapped.
                p.Wait(0.5f);
                foreach (GameObject stone in Stones().TakeWhile(_ => !p.Ended))
                {
                    p.Click(stone);
                    tapped++;
                }
            }
            Assert.True(tapped >= 10);
            // Each tap must log exactly one good sound.
            Assert.Equal(tapped, Lines("sound: good"));
            // The only one-character lines are the loop numbers, which must appear as 1, 2, 3, 4
            // in order.
            Assert.Equal(new[] { "1", "2", "3", "4" }, Log.Where(l => l.Length == 1));
            Assert.Equal(0, Lines("sound: bad"));
            Assert.Equal(3, Lives(p, "life"));
            AssertEnd(1);
            AssertNoExceptions();
        }

        [Fact]
        public void Each_stone_the_car_hits_costs_one_life_and_three_lose()
        {
            Player p = Start("TarzanRaceGame");
            // Does nothing and polls in 0.1 s steps until the car first hits a stone, which must
            // cost one life.
            while (Lines("sound: bad") == 0 && !p.Ended)
            {
                p.Wait(0.1f);
            }
            Assert.Equal(2, Lives(p, "life"));
            // Forty more seconds with no input let the car hit two more stones, and the game ends
            // badly.
            p.Wait(40);
            Assert.Equal(3, Lines("sound: bad"));
            Assert.Contains("END GAME BAD!", Log);
            AssertEnd(0);
        }
    }

    public class BananaRaceGameTests : GameTest
    {
        /// <summary>
        /// Single fails unless exactly one BananaRaceGame is in the scene.
        /// </summary>
        static BananaRaceGame Game => Object.FindObjectsOfType<BananaRaceGame>().Single();

        static Transform Tarzan => Game.tarzan.transform;

        /// <summary>The flags still rising, in launch order.</summary>
        static List<Transform> Flags() =>
            (Build.Get<List<Transform>>(Game, "SpawnedFlags") ?? new List<Transform>()).Where(f => f != null).ToList();

        /// <summary>
        /// A flag matches when its word index equals the box word's current index.
        /// </summary>
        static bool Matches(Transform flag) =>
            flag.GetComponent<FlagNumberSequence>().FlagWordSequence.CurrentChildIndex == Game.boxWord.CurrentChildIndex;

        /// <summary>Runs Tarzan to x with the keys (A/D).</summary>
        static void RunTo(Player p, float x)
        {
            // Holds D or A for |dx| / speed seconds and skips moves under 0.1. At a speed of 5,
            // running from x 0 to 8.5 holds D for 1.7 s.
            float dx = x - Tarzan.position.x;
            if (Mathf.Abs(dx) > 0.1f)
            {
                p.Key(dx > 0 ? KeyCode.D : KeyCode.A, Mathf.Abs(dx) / Game.Mover.speed);
            }
        }

        /// <summary>
        /// A tenth of a second of play: Tarzan runs (A/D) toward the first rising flag that matches the heard word (or,
        /// with matching false, that does not), keeping clear of the flags of the other kind about to reach him.
        /// </summary>
        static void Step(Player p, bool matching)
        {
            // Flags are in launch order, so the target is the oldest flag of the wanted kind still
            // below y -4.2.
            List<Transform> flags = Flags();
            Transform target = flags.FirstOrDefault(f => Matches(f) == matching && f.position.y < -4.2f);
            // Threats are flags of the other kind inside the band from y -7.5 to -2.2.
            Transform[] threats = flags.Where(f => Matches(f) != matching && f.position.y > -7.5f && f.position.y < -2.2f).ToArray();
            float x = Tarzan.position.x, goal = target != null ? target.position.x : x;
            // The room a move leaves between Tarzan and the threats (none when it runs across one).
            float Clear(float d) => threats.Select(t => (t.position.x - x) * (t.position.x - x - d) < 0 ? 0 : Mathf.Abs(t.position.x - x - d))
                .DefaultIfEmpty(99).Min();
            float[] moves = { 0, -0.6f, 0.6f };
            // Example: Tarzan at x 0 with a threat at 0.3. Staying leaves 0.3, moving right
            // crosses the threat and leaves 0, moving left leaves 0.9, so no move clears 1.1.
            float[] safe = moves.Where(d => Clear(d) > 1.1f).ToArray();
            // With safe moves, picks the one ending nearest the goal; OrderBy keeps ties in array
            // order, so staying wins a tie. With none, picks the roomiest move, which is left
            // (-0.6) in that example.
            float move = safe.Length > 0 ? safe.OrderBy(d => Mathf.Abs(x + d - goal)).First() : moves.OrderBy(d => -Clear(d)).First();
            // Both branches take 0.1 s, so each Step advances play by a tenth of a second.
            if (move == 0)
            {
                p.Wait(0.1f);
            }
            else
            {
                p.Key(move < 0 ? KeyCode.A : KeyCode.D, 0.1f);
            }
        }

        [Fact]
        public void Catching_the_flags_with_the_heard_word_wins()
        {
            Player p = Start("BananaRaceGame");
            // The 120 s limit on game time stops a stuck run from looping forever.
            while (!p.Ended && Time.time < 120)
            {
                Step(p, true);
            }
            // Three catches and no life lost.
            Assert.Equal(3, Lines("Goood job!"));
            Assert.Equal(3, Lives(p, "lifeHUD"));
            AssertEnd(1);
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_flag_costs_one_life_and_the_round_goes_on()
        {
            Player p = Start("BananaRaceGame");
            // Runs for the wrong kind of flag until the first life is lost, for at most 20 s.
            while (Lives(p, "lifeHUD") == 3 && Time.time < 20)
            {
                Step(p, false);
            }
            Assert.Equal(2, Lives(p, "lifeHUD"));
            Assert.Equal(1, Lines("sound: bad"));
            // After the wrong catch the round goes on, since good flags are still reported.
            Assert.Contains("Has good flags", Log);
            Assert.False(Logged("No more good flags"));
        }

        [Fact]
        public void Each_round_without_a_catch_costs_a_life_and_three_lose()
        {
            Player p = Start("BananaRaceGame");
            // Parks Tarzan at x 8.5 and lets 60 s pass with no input.
            RunTo(p, 8.5f);
            p.Wait(60);
            Assert.Equal(3, Lines("Bad...you have not collected any good flag!"));
            Assert.Equal(0, Lives(p, "lifeHUD"));
            AssertEnd(0);
        }

        [Fact]
        public void The_arrows_and_the_keys_steer_tarzan_and_turn_him()
        {
            Player p = Start("BananaRaceGame");
            // Holding the on-screen left arrow shows the "left" child and moves Tarzan to about x
            // -3 in 0.5 s. Releasing it brings back "stand".
            p.Down(Player.Find("ArrowL"));
            p.Wait(0.5f);
            Assert.Equal("left", Game.tarzan.CurrentChild.name);
            Assert.InRange(Tarzan.position.x, -3.2f, -2.8f);
            p.Release();
            Assert.Equal("stand", Game.tarzan.CurrentChild.name);
            // The right-arrow key alone, held for 1 s, turns and moves Tarzan the same way as the
            // on-screen arrow.
            Input.SetKey(KeyCode.RightArrow, true);
            p.Wait(1);
            Assert.Equal("right", Game.tarzan.CurrentChild.name);
            Assert.InRange(Tarzan.position.x, 2.8f, 3.2f);
            Input.SetKey(KeyCode.RightArrow, false);
            p.Wait(0.1f);
            Assert.Equal("stand", Game.tarzan.CurrentChild.name);
        }
    }
}
