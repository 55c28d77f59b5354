/*
 * Tests for four games in which three characters take turns in one session and a podium ranks
 * them. The shared base starts the game, waits a per-game delay, clicks the character by name and
 * waits again; passing an existing Player chains the next character into the same game. Each test
 * class works out its right and wrong targets from the game's own state, as a child reading the
 * screen would: the word index against the schema, the lily name against the last logged group,
 * the stone type, or the log's group index. The tests then click those targets and check log
 * counts, lives, podium data and how the game ends. Whole-game tests always play Tiger, Panda,
 * Koala in that order.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace CharacterTurnGames
{
    /// <summary>
    /// Base of the tests of the games where three characters take turns and a podium ranks them (ArrowGame, NufarWordsGame,
    /// StoneLetterGame, WordsGroupdDetector): starting a character's turn.
    /// </summary>
    public abstract class CharacterTurnGameTest : GameTest
    {
        readonly string game;
        /// <summary>
        /// Seconds waited before the character is clicked and after it; ArrowGame uses 0.8 and 1.3,
        /// while WordsGroupdDetector passes 0 for both, so its turns click with no wait.
        /// </summary>
        readonly float before, after;

        /// <summary>The game, and how long a turn waits before the character is picked and after.</summary>
        protected CharacterTurnGameTest(string game, float before, float after)
        {
            this.game = game;
            this.before = before;
            this.after = after;
        }

        /// <summary>Picks the character once the game lets it, and waits until its turn has begun; starts the game unless p is given.</summary>
        protected Player Turn(string hero, Player p = null)
        {
            // A new game is started only for the first turn; later turns reuse the same Player, so
            // all three characters play one game and end on one podium.
            p ??= Start(game);
            p.Wait(before);
            p.Click(hero);
            p.Wait(after);
            return p;
        }
    }

    /// <summary>ArrowGame: each character shoots the words of the asked category; the podium ranks the turns.</summary>
    public class ArrowGameTests : CharacterTurnGameTest
    {
        public ArrowGameTests() : base("ArrowGame", 0.8f, 1.3f) { }

        /// <summary>
        /// A word counts as good when its sequence shows the same child index as the schema, the
        /// asked category. Inactive words are skipped, so a later call returns only the words still
        /// on the board. The click target is the current child of each word's saved ObjectSequence,
        /// not the word object itself.
        /// </summary>
        static GameObject[] Words(global::ArrowGame game, bool good) => game.wordsOnBoard
            .Where(g => g.gameObject.activeSelf && (g.CurrentChildIndex == game.schema.CurrentChildIndex) == good)
            .Select(g => g.GetCurrentSavedComponent<ObjectSequence>().CurrentChild).ToArray();

        [Fact]
        public void Three_turns_of_the_good_words_win_and_the_podium_ranks_the_turns()
        {
            Player p = Start("ArrowGame");
            var game = (global::ArrowGame)p.Game;
            foreach (string hero in new[] { "Tiger", "Panda", "Koala" })
            {
                // The loop has already waited 0.8 s, so this click on Tiger comes when a character
                // may be picked, and only Tiger having played can make it fail; Turn then waits
                // its own 0.8 s before choosing Panda.
                if (hero == "Panda")
                {
                    // Tiger, already chosen, cannot be chosen again.
                    p.Wait(0.8f);
                    p.Click("Tiger");
                }
                Turn(hero, p);
                // Only Tiger's turn has a wrong click, so the three turns differ in exactly that
                // one mistake, which the expected podium ranks rely on.
                if (hero == "Tiger")
                {
                    p.Click(Words(game, false)[0]);
                }
                // The good words are collected once at the start of the turn. The 1.7 s wait after
                // each click lets the game finish reacting before the next click.
                foreach (GameObject word in Words(game, true))
                {
                    p.Click(word);
                    p.Wait(1.7f);
                }
            }
            p.Wait(2.1f);
            // Twelve is three characters times the four good words of a round, the count the
            // wrong-word test checks.
            Assert.Equal(12, Count("good click!"));
            // One rank per podium place, read as the child index its sequence shows.
            Assert.Equal(new[] { 1, 2, 0 }, game.endScreen.ranks.Select(r => r.CurrentChildIndex));
            AssertEnd(1);
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_word_costs_a_life_once_and_the_round_ends_at_the_last_good_word()
        {
            Player p = Turn("Tiger");
            var game = (global::ArrowGame)p.Game;
            GameObject bad = Words(game, false)[0];
            p.Click(bad);
            // The second click on the same wrong word must count for nothing: one bad-click line,
            // and lives go from three to two only once.
            p.Click(bad);
            Assert.Equal(1, Count("bad click!"));
            Assert.Equal(2, Lives(p, "life"));
            GameObject[] good = Words(game, true);
            Assert.Equal(4, good.Length);
            foreach (GameObject word in good.Take(3))
            {
                p.Click(word);
                p.Wait(1.7f);
            }
            // After three of the four good words the level is still running; only the fourth ends
            // it.
            Assert.False(Logged("level done"));
            p.Click(good[3]);
            p.Wait(1.7f);
            Assert.True(Logged("level done"));
        }

        [Fact]
        public void Three_wrong_words_lose()
        {
            Player p = Turn("Tiger");
            // Three different wrong words, one per life, clicked with no wait in between.
            // AssertEnd(0) expects the lost ending, where the winning tests pass 1.
            foreach (GameObject word in Words((global::ArrowGame)p.Game, false).Take(3))
            {
                p.Click(word);
            }
            AssertEnd(0);
        }
    }

    /// <summary>NufarWordsGame: each character taps the lilies of the heard group; the frog jumps on each right one.</summary>
    public class NufarWordsGameTests : CharacterTurnGameTest
    {
        public NufarWordsGameTests() : base("NufarWordsGame", 1.1f, 3.2f) { }

        /// <summary>The lilies of the group the voice asked for (as the log tells it), or of the other group.</summary>
        ObjectSequence[] Lilies(Player p, bool good)
        {
            // The group comes from the most recent "Ask for group " line, so it follows the
            // current turn. For example, a line "Ask for group X" makes every lily whose current
            // child is named X good.
            string group = Log.Last(l => l.StartsWith("Ask for group ")).Substring("Ask for group ".Length);
            return ((global::NufarWordsGame)p.Game).WaterLily.Where(l => (l.CurrentChild.name == group) == good).ToArray();
        }

        [Fact]
        public void Three_characters_tap_every_right_lily_and_win()
        {
            Player p = null;
            foreach (string hero in new[] { "Tiger", "Panda", "Koala" })
            {
                p = Turn(hero, p);
                // The 2.2 s wait after each right lily lets the frog's jump finish before the next
                // tap.
                foreach (ObjectSequence lily in Lilies(p, true))
                {
                    p.Click(lily.gameObject);
                    p.Wait(2.2f);
                }
            }
            p.Wait(2);
            // The wrong-lily test shows one good sound per right lily, so nine means three right
            // lilies in each of the three turns.
            Assert.Equal(9, Count("sound: good"));
            // The last three log lines must be exactly these, in this order.
            Assert.Equal(new[] { "END GAME GOOD!", "NufarWordsGame ends: won", "die(1)" }, Log.Skip(Log.Count - 3));
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_lily_costs_a_life_once_and_a_right_one_is_jumped_on()
        {
            Player p = Turn("Tiger");
            var game = (global::NufarWordsGame)p.Game;
            ObjectSequence wrong = Lilies(p, false)[0], right = Lilies(p, true)[0];
            p.Click(wrong.gameObject);
            // A second tap on the same wrong lily must add neither a "Bad!" line nor a lost life.
            p.Click(wrong.gameObject);
            Assert.Equal(1, Count("Bad!"));
            Assert.Equal("sad", game.mouth.CurrentState);
            p.Click(right.gameObject);
            p.Wait(2.2f);
            // A lily that the frog has jumped on is shrunk to zero scale.
            Assert.Equal(Vector3.zero, right.transform.localScale);
            Assert.Equal(1, Count("sound: good"));
            Assert.Equal(2, Lives(p, "life"));
        }

        [Fact]
        public void Three_wrong_lilies_lose()
        {
            Player p = Turn("Tiger");
            foreach (ObjectSequence lily in Lilies(p, false).Take(3))
            {
                p.Click(lily.gameObject);
            }
            AssertEnd(0);
        }

        [Fact]
        public void The_replay_button_repeats_the_question_only_once_it_has_ended()
        {
            Player p = Start("NufarWordsGame");
            p.Wait(1.1f);
            p.Click("Tiger");
            // Tiger is picked 1.1 s after start, and 1.6 s later the question is still playing.
            p.Wait(1.6f);
            // The question's sound line is kept as logged, so its count can show whether Replay
            // played it again.
            string question = Log.Last(l => l.StartsWith("sound: ask-"));
            p.Click("Replay");
            // Replay is ignored while the question is still playing, so the count stays at one.
            Assert.Equal(1, Count(question));
            p.Wait(1.5f);
            // After another 1.5 s the question has ended and the mouth is idle; only now does
            // Replay play it again and set the mouth talking.
            Assert.Equal("idle", ((global::NufarWordsGame)p.Game).mouth.CurrentState);
            p.Click("Replay");
            Assert.Equal(2, Count(question));
            Assert.Equal("talk", ((global::NufarWordsGame)p.Game).mouth.CurrentState);
        }
    }

    /// <summary>StoneLetterGame: three characters each clear the stones alternating vowel and consonant.</summary>
    public class StoneLetterGameTests : CharacterTurnGameTest
    {
        public StoneLetterGameTests() : base("StoneLetterGame", 1.1f, 2.3f) { }

        /// <summary>
        /// Type 0 selects vowel stones and type 1 consonant stones. Only active stones are
        /// returned, so cleared ones drop out.
        /// </summary>
        static ObjectSequence[] Stones(Player p, int type) =>
            ((global::StoneLetterGame)p.Game).StoneSequence.Where(s => s.gameObject.activeSelf && s.CurrentChildIndex == type).ToArray();

        [Fact]
        public void Three_characters_clear_the_stones_alternating_and_win()
        {
            Player p = null;
            foreach (string hero in new[] { "Tiger", "Panda", "Koala" })
            {
                p = Turn(hero, p);
                // Both arrays are taken once, before any click, so their indexes stay fixed while
                // clicked stones are cleared.
                ObjectSequence[] vowels = Stones(p, 0), consonants = Stones(p, 1);
                // Three vowel and consonant pairs make six good stones per turn; eighteen good
                // sounds are three turns times six.
                for (int i = 0; i < 3; i++)
                {
                    p.Click(vowels[i].gameObject);
                    p.Click(consonants[i].gameObject);
                }
                p.Wait(1.6f);
            }
            p.Wait(2);
            // Exactly one log line per character contains " - ", in turn order and with the
            // lowercase names.
            Assert.Equal(new[] { "tiger - 0", "panda - 0", "koala - 0" }, Log.Where(l => l.Contains(" - ")));
            Assert.Equal(18, Count("sound: good"));
            AssertEnd(1);
            AssertNoExceptions();
        }

        [Fact]
        public void After_a_vowel_a_vowel_is_wrong_once_until_a_consonant_is_taken()
        {
            Player p = Turn("Tiger");
            ObjectSequence[] vowels = Stones(p, 0), consonants = Stones(p, 1);
            var animal = ((global::StoneLetterGame)p.Game).AnimalSequence;
            p.Click(vowels[0].gameObject);
            Assert.Equal("WantsConsonant", animal.GetCurrentSavedComponent<ObjectSequence>().CurrentChild.name);
            // After a vowel, a second vowel is wrong. Clicking it twice gives one bad sound and
            // one lost life.
            p.Click(vowels[1].gameObject);
            p.Click(vowels[1].gameObject);
            Assert.Equal(1, Count("sound: bad"));
            Assert.Equal(2, Lives(p, "life"));
            p.Click(consonants[0].gameObject);
            p.Click(vowels[1].gameObject);
            // Three good sounds come from vowel 0, consonant 0 and then vowel 1, now accepted
            // because a consonant came before it.
            Assert.Equal(3, Count("sound: good"));
            // A stone that has been accepted is deactivated.
            Assert.False(vowels[1].gameObject.activeSelf);
        }

        [Fact]
        public void With_five_stones_the_vowels_start_and_the_round_can_be_cleared()
        {
            Player p = Player.Start("StoneLetterGame", 1);
            var game = (global::StoneLetterGame)p.Game;
            // The stones are cut to the first five before the turn begins, so the round is laid
            // out with five. Alternating from a vowel then takes three vowels and two consonants.
            game.StoneSequence = game.StoneSequence.Take(5).ToArray();
            Turn("Tiger", p);
            ObjectSequence[] vowels = Stones(p, 0), consonants = Stones(p, 1);
            // With vowels starting, a consonant as the first pick is wrong.
            p.Click(consonants[0].gameObject);
            Assert.Equal(1, Count("sound: bad"));
            for (int i = 0; i < 5; i++)
            {
                // Even steps take vowels and odd steps consonants: i = 0..4 clicks vowel 0,
                // consonant 0, vowel 1, consonant 1, vowel 2.
                p.Click((i % 2 == 0 ? vowels : consonants)[i / 2].gameObject);
            }
            p.Wait(1.6f);
            Assert.Equal(5, Count("sound: good"));
            Assert.True(Logged("Good. Level end"));
        }

        [Fact]
        public void Three_wrong_stones_lose()
        {
            Player p = Turn("Tiger");
            ObjectSequence[] vowels = Stones(p, 0), consonants = Stones(p, 1);
            // The order gives vowel 0 good, vowels 1 and 2 bad (a consonant is wanted), consonant
            // 0 good, and consonant 1 bad (a vowel is wanted). That makes three bad sounds, the
            // third losing the game.
            p.Click(vowels[0].gameObject);
            p.Click(vowels[1].gameObject);
            p.Click(vowels[2].gameObject);
            p.Click(consonants[0].gameObject);
            p.Click(consonants[1].gameObject);
            Assert.Equal(3, Count("sound: bad"));
            AssertEnd(0);
        }
    }

    /// <summary>WordsGroupdDetector: each animal crosses the river on the logs of the asked group while hedgehogs roll.</summary>
    public class WordsGroupdDetectorTests : CharacterTurnGameTest
    {
        public WordsGroupdDetectorTests() : base("WordsGroupdDetector", 0, 0) { }

        /// <summary>The log of the open row that shows the asked group, or the other one.</summary>
        static ObjectSequence LogOf(Player p, bool good)
        {
            var game = (global::WordsGroupdDetector)p.Game;
            // The open row's logs are those active with an enabled PolygonCollider2D. A log is
            // good when its child index equals the WordGroups index.
            return game.LogsWordsSequence.First(l => l.gameObject.activeSelf && l.GetComponent<PolygonCollider2D>().enabled
                && (l.CurrentChildIndex == game.WordGroups.CurrentChildIndex) == good);
        }

        /// <summary>Hops to the open row's good log, waiting first (as a careful child would) until the lane's hedgehog is far off.</summary>
        static void Hop(Player p, int row)
        {
            // Row 0 is reached with no lane to cross. Reaching row r waits on hedgehog r - 1 until
            // it is more than 6.5 units from x = 0 on either side.
            if (row > 0)
            {
                Transform hedgehog = ((global::WordsGroupdDetector)p.Game).Hedgehogs[row - 1];
                WaitUntil(p, () => Mathf.Abs(hedgehog.position.x) > 6.5f);
            }
            p.Click(LogOf(p, true).gameObject);
            p.Wait(1.1f);
        }

        [Fact]
        public void Three_animals_cross_on_the_asked_group_and_the_podium_ends_won()
        {
            Player p = null;
            foreach (string hero in new[] { "Tiger", "Panda", "Koala" })
            {
                p = Turn(hero, p);
                // Four rows per animal; twelve "Good!" lines are three animals times four hops.
                for (int row = 0; row < 4; row++)
                {
                    Hop(p, row);
                }
                p.Wait(2.2f);
            }
            p.Wait(1);
            Assert.Equal(12, Count("Good!"));
            // Exactly three lines contain "a terminat in" and end with "de 0 ori", one per animal.
            Assert.Equal(3, Log.Count(l => l.Contains("a terminat in") && l.EndsWith("de 0 ori")));
            AssertEnd(1);
            AssertNoExceptions();
        }

        [Fact]
        public void Every_log_shows_a_word_of_its_group_and_a_wrong_one_costs_a_life_once()
        {
            Player p = Turn("Tiger");
            Assert.All(((global::WordsGroupdDetector)p.Game).LogsWordsSequence,
                l => Assert.NotNull(l.GetCurrentSavedComponent<ObjectSequence>().CurrentChild));
            ObjectSequence wrong = LogOf(p, false);
            p.Click(wrong.gameObject);
            p.Click(wrong.gameObject);
            Assert.Equal(1, Count("Bad!"));
            Assert.Equal(2, Lives(p, "life"));
            // The wrong log is also recorded as one failure in the PodiumStatistics of the object
            // named "tiger".
            Assert.Equal(1, Player.Find("tiger").GetComponent<PodiumStatistics>().failures);
        }

        [Fact]
        public void A_hedgehog_costs_a_life_only_when_it_meets_the_character_mid_hop()
        {
            Player p = Turn("Tiger");
            var game = (global::WordsGroupdDetector)p.Game;
            // After the first hop the character rests on a row-0 log, and hedgehog 0 rolls in the
            // lane to be crossed next.
            Hop(p, 0);
            Transform hedgehog = game.Hedgehogs[0];
            float rest = game.Character.position.x;
            // It rolls right below the character standing on its log.
            WaitUntil(p, () => Mathf.Abs(hedgehog.position.x - rest) < 0.3f);
            // The midpoint between the resting character and the next good log. The hop starts as
            // the hedgehog reaches it, so the two meet mid-hop.
            float mid = (rest + LogOf(p, true).transform.position.x) / 2;
            WaitUntil(p, () => Mathf.Abs(hedgehog.position.x - mid) < 0.3f);
            // A hedgehog passing under the standing character must not have caused a hit.
            Assert.False(Logged("Hit!!!"));
            p.Click(LogOf(p, true).gameObject);
            p.Wait(1.1f);
            Assert.Equal(1, Count("Hit!!!"));
            Assert.Equal(2, Lives(p, "life"));
        }

        [Fact]
        public void Wrong_logs_in_three_rows_lose()
        {
            Player p = Turn("Tiger");
            // A wrong log in each of rows 0, 1 and 2. The first two rows are then crossed on the
            // good log, so each wrong click comes in a new row and the third one takes the last
            // life.
            for (int row = 0; row < 3; row++)
            {
                p.Click(LogOf(p, false).gameObject);
                if (row < 2)
                {
                    Hop(p, row);
                }
            }
            AssertEnd(0);
        }
    }
}
