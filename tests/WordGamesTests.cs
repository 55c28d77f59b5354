/*
 * Plays five word games through a Player and checks how each ends. Private game state is read with
 * Build.Get to find the right answer, which is then clicked or sent as a text command, with waits
 * long enough for the animations to finish. Each test then checks the end status, the lives shown
 * on the HUD and how many times a line appears in Log. The helpers read state again on every call
 * because the asked word, syllable or group changes from round to round.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.Visual;
using Scripts.Games.cap5.Game3;
using UnityEngine;
using Xunit;

// The games where a child spells, rebuilds, orders, chains or sorts words: SpiderHangman, CoconutSylable,
// PlayingWithWords, Fazan, FlowersHappy.
namespace WordGames
{
    /// <summary>Spider: the letters of the pictured word, carried one at a time to their slots.</summary>
    public class SpiderHangmanTests : GameTest
    {
        /// <summary>
        /// The current picture decides the word: it is the name of the current child of the
        /// "picture" sequence.
        /// </summary>
        static string Word(Player p) => Build.Get<ObjectSequence>(p.Game, "picture").CurrentChild.name;

        /// <summary>Clicks a floating ball that shows the letter, once one is on screen; then lets the spider work.</summary>
        static void ClickLetter(Player p, string letter, float then = 0)
        {
            // Polls for up to 30 simulated seconds, one second a try, because balls float in over
            // time. Only a ball with no parent, so one not already carried, and within 8 units of
            // the centre counts as clickable.
            for (int i = 0; i < 30; i++)
            {
                SpiderLetterBall ball = Object.FindObjectsOfType<SpiderLetterBall>().FirstOrDefault(b => b.transform.parent == null
                    && b.letter.CurrentChild.name == letter && Mathf.Abs(b.transform.position.x) < 8);
                if (ball != null)
                {
                    p.Click(ball.gameObject);
                    p.Wait(then);
                    return;
                }
                p.Wait(1);
            }
            // Reaching this point means no matching ball appeared within the 30 tries.
            Assert.Fail("no ball shows " + letter);
        }

        /// <summary>Letters on screen that are not in the word.</summary>
        static string[] Wrong(Player p) => Object.FindObjectsOfType<SpiderLetterBall>()
            .Select(b => b.letter.CurrentChild.name).Where(l => !Word(p).Contains(l)).Distinct().ToArray();

        [Fact]
        public void Spelling_both_words_wins()
        {
            Player p = Start("SpiderHangmanGame");
            // The first click comes only after an 18 second wait.
            p.Wait(18);
            var spelled = new List<string>();
            // The count bound ends the loop after two words even if the game never ends.
            while (!p.Ended && spelled.Count < 2)
            {
                string word = Word(p);
                spelled.Add(word);
                foreach (char c in word)
                {
                    // Each letter gets 40 seconds so the spider can carry it to its slot before
                    // the next click.
                    ClickLetter(p, c.ToString(), 40);
                }
                p.Wait(30);
            }
            AssertEnd(1);
            // One "good click" is logged per letter, repeats included, so the total equals the
            // summed lengths of the spelled words.
            Assert.Equal(spelled.Sum(w => w.Length), Count("good click"));
            Assert.Equal(2, Count("Word done!"));
            AssertNoExceptions();
        }

        [Fact]
        public void A_repeated_letter_fills_each_of_its_slots()
        {
            Player p = Start("SpiderHangmanGame");
            // CAPRA holds A at positions 1 and 4, so two A clicks should show exactly those two
            // slots.
            Assert.Equal("CAPRA", Word(p));
            p.Wait(18);
            ClickLetter(p, "A", 40);
            ClickLetter(p, "A", 40);
            ObjectSequence[] slots = Build.Get<ObjectSequence[]>(p.Game, "pictureLetters");
            Assert.Equal(new[] { false, true, false, false, true }, slots.Take(5).Select(s => s.gameObject.activeSelf));
            Assert.Equal("A", slots[4].CurrentChild.name);
        }

        [Fact]
        public void A_wrong_ball_costs_a_life_once_and_three_wrong_balls_lose()
        {
            Player p = Start("SpiderHangmanGame");
            p.Wait(18);
            // Wrong lists distinct letters on screen that are not in the word, and the test needs
            // at least three of them.
            string[] wrong = Wrong(p);
            ClickLetter(p, wrong[0]);
            // A second ball with the same wrong letter leaves lives at 2 and logs only one "bad
            // click".
            ClickLetter(p, wrong[0]);
            Assert.Equal(2, Lives(p, "lifeHUD"));
            Assert.Equal(1, Count("bad click"));
            ClickLetter(p, wrong[1]);
            // After two wrong letters one life remains, so no die status is set yet.
            Assert.Null(p.Game.DieStatus);
            ClickLetter(p, wrong[2]);
            AssertEnd(0);
        }
    }

    /// <summary>Coconuts: the top nut with the blinking bottom nut's syllable, syllable by syllable.</summary>
    public class CoconutSylableTests : GameTest
    {
        /// <summary>
        /// sylablesToAsk maps the asking step to a position in bottomNuts, so for {2, 0, 1} at step
        /// 1 the asked nut is bottomNuts[0].
        /// </summary>
        static Coconut Asked(Player p)
        {
            var bottom = Build.Get<List<Coconut>>(p.Game, "bottomNuts");
            return bottom[Build.Get<int[]>(p.Game, "sylablesToAsk")[Build.Get<int>(p.Game, "currentAskingSylableIndex")]];
        }

        /// <summary>
        /// The syllable sits two sequences deep: the word sequence's current child has its own
        /// sequence, and that sequence's current child is named for the syllable.
        /// </summary>
        static string Syllable(Coconut nut) => nut.wordSequence.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name;

        /// <summary>
        /// Top nuts are found by position alone, as every Coconut above y = 0.
        /// </summary>
        static Coconut[] Top() => Object.FindObjectsOfType<Coconut>().Where(c => c.transform.position.y > 0).ToArray();

        static string[] WrongSyllables(Player p) => Top().Select(Syllable).Where(s => s != Syllable(Asked(p))).ToArray();

        [Fact]
        public void Rebuilding_three_words_wins()
        {
            Player p = Start("CoconutSylableGame");
            for (int word = 0; word < 3; word++)
            {
                p.Wait(6);
                // Each word has one bottom nut per syllable, so that count sets how many correct
                // nuts are sent before the next word.
                int syllables = Build.Get<List<Coconut>>(p.Game, "bottomNuts").Count;
                for (int i = 0; i < syllables; i++)
                {
                    p.Execute("nut " + Syllable(Asked(p)));
                    p.Wait(0.5f);
                }
                p.Wait(5);
            }
            AssertEnd(1);
            Assert.Equal(3, Count("word done!"));
            Assert.Equal(0, Count("bad click!"));
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_nut_costs_a_life_once_per_syllable()
        {
            Player p = Start("CoconutSylableGame");
            p.Wait(1);
            // Nuts still rolling in are not judged.
            foreach (Coconut nut in Top())
            {
                p.Click(nut.gameObject);
            }
            // Clicks on nuts still rolling in log neither a good nor a bad click.
            Assert.Equal(0, Count("click"));
            p.Wait(5);
            Assert.True(Asked(p).IsInvoking("blink"));
            // The syllable of bottomNuts[1] is excluded as well, so the same choice stays wrong
            // when the next syllable is asked.
            string wrong = WrongSyllables(p).First(s => s != Syllable(Build.Get<List<Coconut>>(p.Game, "bottomNuts")[1]));
            p.Execute("nut " + wrong);
            // Repeating the wrong nut for the same syllable costs no further life.
            p.Execute("nut " + wrong);
            Assert.Equal(2, Lives(p, "lifeHUD"));
            p.Execute("nut " + Syllable(Asked(p)));
            p.Wait(0.5f);
            // Once the asked syllable has moved on, the same wrong nut costs a second life.
            p.Execute("nut " + wrong);
            Assert.Equal(1, Lives(p, "lifeHUD"));
            Assert.Equal(2, Count("bad click!"));
        }

        [Fact]
        public void Wrong_nuts_until_the_lives_run_out_lose()
        {
            Player p = Start("CoconutSylableGame");
            p.Wait(6);
            // With four nuts on top, one matches the asked syllable and the others are sent one by
            // one until the game is lost.
            Assert.Equal(4, Top().Length);
            foreach (string wrong in WrongSyllables(p))
            {
                p.Execute("nut " + wrong);
            }
            AssertEnd(0);
        }

        [Fact]
        public void Hovering_a_nut_selects_it_and_leaving_it_deselects_it()
        {
            Player p = Start("CoconutSylableGame");
            p.Wait(6);
            Coconut nut = Top()[0];
            p.Hover(nut.gameObject);
            Assert.True(nut.selected.activeSelf);
            // The point 0,4.5 is off the nut, so moving there should clear its selection marker.
            p.MoveMouse(new Vector3(0, 4.5f));
            Assert.False(nut.selected.activeSelf);
        }
    }

    /// <summary>Firefly: platforms in ascending picture order; a wrong pick feeds the firefly to the chameleon.</summary>
    public class PlayingWithWordsTests : GameTest
    {
        /// <summary>
        /// A platform's picture is the index shown by the sequence on its first child.
        /// </summary>
        static int Picture(GameObject platform) => platform.transform.GetChild(0).GetComponent<ObjectSequence>().CurrentChildIndex;

        /// <summary>
        /// The right click order is ascending picture index.
        /// </summary>
        static GameObject[] InOrder(Player p) => ((PlayingWithWordsGame)p.Game).Platforms.OrderBy(Picture).ToArray();

        [Fact]
        public void Two_rounds_in_ascending_order_win_and_fill_the_slots_in_order()
        {
            Player p = Start("PlayingWithWordsGame");
            var game = (PlayingWithWordsGame)p.Game;
            p.Wait(1);
            for (int round = 0; round < 2; round++)
            {
                // The order is captured before clicking so it can be compared with the word slots
                // filled along the top.
                int[] pictures = InOrder(p).Select(Picture).ToArray();
                foreach (GameObject platform in InOrder(p))
                {
                    p.Click(platform);
                    p.Wait(4);
                }
                Assert.Equal(pictures, game.TopWordsSequence.Select(s => s.CurrentChildIndex));
                p.Wait(2);
            }
            AssertEnd(1);
            // Ten "Good!" lines over two rounds means five platforms each round.
            Assert.Equal(10, Count("Good!"));
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_platform_brings_the_chameleon_and_costs_a_life_once()
        {
            Player p = Start("PlayingWithWordsGame");
            var game = (PlayingWithWordsGame)p.Game;
            // The starting position is kept to check that the firefly returns there after being
            // eaten.
            Vector3 home = game.Licurici.position;
            p.Wait(1);
            // The fourth platform in order is wrong as a first pick.
            GameObject wrong = InOrder(p)[3];
            p.Click(wrong);
            // Steps single frames, at most 600, until the firefly is parented, which marks the
            // moment the tongue has caught it.
            for (int i = 0; i < 600 && game.Licurici.parent == null; i++)
            {
                p.Frame();
            }
            Assert.Equal(game.Tongue, game.Licurici.parent);
            // The life is taken only after the capture plays out, so it is still 3 while the
            // firefly is on the tongue.
            Assert.Equal(3, Lives(p, "lifeHud"));
            p.Wait(3);
            Assert.Equal(2, Lives(p, "lifeHud"));
            Assert.Null(game.Licurici.parent);
            Assert.Equal(home, game.Licurici.position);
            // Clicking the same wrong platform again costs no further life and logs no second
            // "Bad!".
            p.Click(wrong);
            p.Wait(6);
            Assert.Equal(2, Lives(p, "lifeHud"));
            Assert.Equal(1, Count("Bad!"));
            AssertNoExceptions();
        }

        [Fact]
        public void Three_wrong_platforms_lose()
        {
            Player p = Start("PlayingWithWordsGame");
            p.Wait(1);
            // Skipping the first two leaves three platforms, each one a wrong pick, which uses up
            // all three lives.
            foreach (GameObject wrong in InOrder(p).Skip(2))
            {
                p.Click(wrong);
                p.Wait(6);
            }
            AssertEnd(0);
        }
    }

    /// <summary>Word chain: the holder with GoodAnswer, three steps a set.</summary>
    public class FazanTests : GameTest
    {
        [Fact]
        public void Three_good_answers_in_each_of_two_sets_win()
        {
            Player p = Start("FazanGame");
            for (int i = 0; i < 6; i++)
            {
                p.Execute("click GoodAnswer");
                // The third answer of each set, at i = 2 and i = 5, gets four seconds so the next
                // set can appear, and the others get one second.
                p.Wait(i % 3 == 2 ? 4 : 1);
            }
            AssertEnd(1);
            Assert.Equal(6, Count("Good Answer"));
            AssertNoExceptions();
        }

        [Fact]
        public void Each_step_puts_its_header_and_good_answer_into_the_left_chain()
        {
            Player p = Start("FazanGame");
            ObjectSequence[] left = Build.Get<ObjectSequence[]>(p.Game, "leftTransforms");
            // The header's clone is found by this name plus the "(Clone)" suffix Unity gives
            // instantiated objects.
            string header = Build.Get<GameObject>(p.Game, "_rightHeader").name;
            p.Execute("click GoodAnswer");
            p.Wait(1);
            Assert.Equal(left[0].transform.position, Player.Find(header + "(Clone)").transform.position);
            Assert.Equal(left[1].transform.position, Player.Find("GoodAnswer(Clone)").transform.position);
            // Both left slots are hidden once the clones take their places.
            Assert.False(left[0].gameObject.activeSelf || left[1].gameObject.activeSelf);
        }

        [Fact]
        public void A_wrong_holder_costs_a_life_once_a_step_and_three_lose()
        {
            Player p = Start("FazanGame");
            p.Execute("click BadAnswer");
            // Two bad clicks on the same step cost one life and play the bad sound once.
            p.Execute("click BadAnswer");
            Assert.Equal(2, Lives(p, "lifeHud"));
            Assert.Equal(1, Count("sound: bad"));
            p.Execute("click GoodAnswer");
            p.Wait(1);
            // After a good answer moves to the next step, a bad click costs a life again.
            p.Execute("click BadAnswer");
            Assert.Equal(1, Lives(p, "lifeHud"));
            p.Execute("click GoodAnswer");
            p.Wait(1);
            p.Execute("click BadAnswer");
            AssertEnd(0);
        }
    }

    /// <summary>Flowers: check the flower whose word belongs to the bee's group.</summary>
    public class FlowersHappyTests : GameTest
    {
        static Flower[] Flowers(Player p) => Build.Get<Flower[]>(p.Game, "flowers");

        /// <summary>
        /// The bee's group is read from the groupSequence of the private bee controller.
        /// </summary>
        static int BeeGroup(Player p) => Build.Get<ObjectSequence>(Build.Get<BeeController>(p.Game, "bee"), "groupSequence").CurrentChildIndex;

        /// <summary>Clicks the check button of a flower still open, of the bee's group or not.</summary>
        static void Check(Player p, bool right) => p.Execute("click Check" + (System.Array.FindIndex(Flowers(p),
            f => f.CanClick && (f.GroupSequence.CurrentChildIndex == BeeGroup(p)) == right) + 1));

        /// <summary>
        /// The State sequence records how a flower is shown: 2 when it wilts after a wrong check,
        /// and 1 once it is revealed as the right answer.
        /// </summary>
        static int State(Flower f) => f.transform.Find("State").GetComponent<ObjectSequence>().CurrentChildIndex;

        [Fact]
        public void Checking_the_bees_group_every_round_wins()
        {
            Player p = Start("FlowersHappyGame");
            // The set checks that all four rounds ask different groups.
            var asked = new HashSet<int>();
            for (int round = 0; round < 4; round++)
            {
                p.Wait(1.5f);
                asked.Add(BeeGroup(p));
                Check(p, true);
                p.Wait(4);
            }
            Assert.Equal(4, asked.Count);
            AssertEnd(1);
            Assert.Equal(4, Count("Correct"));
            AssertNoExceptions();
        }

        [Fact]
        public void Tapping_a_flower_says_its_word_once_while_it_plays()
        {
            Player p = Start("FlowersHappyGame");
            p.Wait(1.5f);
            // The flower's string form is the word logged when its sound plays.
            string word = Flowers(p)[0].ToString();
            p.Execute("click Flower1");
            // A second tap while the word is still playing is ignored, and a tap after one more
            // second plays it again.
            p.Execute("click Flower1");
            Assert.Equal(1, Count("sound: " + word));
            p.Wait(1);
            p.Execute("click Flower1");
            Assert.Equal(2, Count("sound: " + word));
        }

        [Fact]
        public void Two_wrong_checks_reveal_the_answer_and_a_third_loses()
        {
            Player p = Start("FlowersHappyGame");
            p.Wait(1.5f);
            // The right flower is found before any wrong check so it can be checked once it is
            // revealed.
            Flower right = Flowers(p).First(f => f.GroupSequence.CurrentChildIndex == BeeGroup(p));
            Check(p, false);
            // The wrongly checked flower is the first one that can no longer be clicked.
            Flower wilted = Flowers(p).First(f => !f.CanClick);
            Assert.Equal(2, Lives(p, "lifeHUD"));
            Assert.Equal(2, State(wilted));
            Assert.False(wilted.transform.Find("Check" + (System.Array.IndexOf(Flowers(p), wilted) + 1)).gameObject.activeSelf);
            Check(p, false);
            Assert.Equal(1, Lives(p, "lifeHUD"));
            // After the second wrong check the last non-sound line is "Correct", so the round
            // resolves with the answer.
            Assert.Equal("Correct", Log.Last(l => !l.StartsWith("sound")));
            p.Wait(2.2f);
            Assert.Equal(1, State(right));
            p.Wait(2);
            // The third wrong check of the game uses up the last life.
            Check(p, false);
            AssertEnd(0);
        }
    }
}
