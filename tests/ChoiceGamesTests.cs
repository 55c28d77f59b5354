/*
 * Tests for six games in which a child answers by clicking one of a few choices: a box, an animal
 * slot, a tree, a sign, true or false, or an answer card. Each class works out the right answer as
 * a child would, from the game's sequence indexes or from the last logged question or sound line.
 * Where the game exposes canClick, the tests wait on it rather than on fixed delays, then click
 * and check log counts, lives and how the game ends. The games share these tested rules: a
 * repeated wrong click costs a life only once, three wrong answers lose, and a replay button works
 * only after the clip has ended.
 */
using System;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

namespace ChoiceGames
{
    /// <summary>
    /// Base of the tests of the games where a child answers by clicking one of a few choices (a box, an animal, a tree, a sign,
    /// true or false, an answer card): whether the game takes clicks.
    /// </summary>
    public abstract class ChoiceGameTest : GameTest
    {
        /// <summary>
        /// Reads the game's canClick field by name through Build.Get.
        /// </summary>
        protected static bool CanClick(Player p) => Build.Get<bool>(p.Game, "canClick");
    }

    /// <summary>A letter rises; the vowel box takes children 0 to 7, the consonant box the rest.</summary>
    public class MatchVocalaOrConsoanaTests : ChoiceGameTest
    {
        static ObjectSequence Letter(Player p) => ((global::MatchVocalaOrConsoana)p.Game).letter;

        /// <summary>
        /// A child index below 8 belongs to the vowel box: index 3 gives "vowel", 12 gives
        /// "consonant".
        /// </summary>
        static string RightBox(Player p) => Letter(p).CurrentChildIndex < 8 ? "vowel" : "consonant";

        static string WrongBox(Player p) => RightBox(p) == "vowel" ? "consonant" : "vowel";

        [Fact]
        public void Sorting_toAsk_letters_wins()
        {
            Player p = Start("MatchVocalaOrConsoana");
            for (int i = 0; i < 5; i++)
            {
                WaitUntil(p, () => CanClick(p));
                p.Click(RightBox(p));
            }
            p.Wait(3);
            AssertEnd(1);
            Assert.Equal(5, Count("Good click!"));
            Assert.True(Logged("End Game Good"));
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_box_costs_one_life_and_asks_a_new_letter()
        {
            Player p = Start("MatchVocalaOrConsoana");
            WaitUntil(p, () => CanClick(p));
            string box = WrongBox(p);
            p.Click(box);
            // The second click on the same wrong box must not cost another life.
            p.Click(box);
            Assert.Equal(1, Count("Bad!"));
            Assert.Equal(2, Lives(p, "life"));
            WaitUntil(p, () => CanClick(p));
            // After the wrong answer a new letter is asked, starting again at height 1.5, checked
            // to two decimals.
            Assert.Equal(1.5f, Letter(p).transform.position.y, 2);
            p.Click(RightBox(p));
            Assert.True(Logged("Good click!"));
            // A right click leaves the lives where they were.
            Assert.Equal(2, Lives(p, "life"));
        }

        [Fact]
        public void Three_wrong_boxes_lose()
        {
            Player p = Start("MatchVocalaOrConsoana");
            for (int i = 0; i < 3; i++)
            {
                WaitUntil(p, () => CanClick(p));
                p.Click(WrongBox(p));
            }
            p.Frame();
            AssertEnd(0);
            Assert.True(Logged("End Game Bad"));
        }

        [Fact]
        public void Every_letter_asked_is_one_of_the_letters()
        {
            var asked = new bool[2];
            // One hundred seeds each have to show a letter. Across them both boxes must be asked
            // at least once: slot 0 records a vowel, slot 1 a consonant.
            for (int seed = 1; seed <= 100; seed++)
            {
                Player p = Start("MatchVocalaOrConsoana", seed);
                Assert.NotNull(Letter(p).CurrentChild);
                asked[Letter(p).CurrentChildIndex < 8 ? 0 : 1] = true;
            }
            Assert.Equal(new[] { true, true }, asked);
            AssertNoExceptions();
        }
    }

    /// <summary>Sentence n describes animal n; the slot showing it is the right one.</summary>
    public class AnimalsRecognitionGameTests : ChoiceGameTest
    {
        static global::AnimalsRecognitionGame Game(Player p) => (global::AnimalsRecognitionGame)p.Game;

        /// <summary>The slot whose animal the sentence describes, as a child reading it finds it.</summary>
        static int RightSlot(Player p) =>
            Array.FindIndex(Game(p).AnimalsSequence, s => s.CurrentChildIndex == Game(p).SentenceSequence.CurrentChildIndex);

        /// <summary>
        /// The first of slots 0 to 2 that is neither right nor skip; skip defaults to -1, which
        /// excludes nothing. For example, right 0 and skip 1 gives 2.
        /// </summary>
        static int WrongSlot(Player p, int skip = -1) =>
            Enumerable.Range(0, 3).First(i => i != RightSlot(p) && i != skip);

        [Fact]
        public void Finding_ToAsk_animals_wins()
        {
            Player p = Start("AnimalsRecognitionGame");
            var sentences = new System.Collections.Generic.List<int>();
            for (int i = 0; i < 4; i++)
            {
                WaitUntil(p, () => CanClick(p));
                // The game's log line must name the same slot that the sentence points to.
                Assert.True(Logged("Good animal position : " + RightSlot(p)));
                sentences.Add(Game(p).SentenceSequence.CurrentChildIndex);
                p.Click("slot" + RightSlot(p));
                // The log is cleared so the next question's "Good animal position" check cannot
                // match this question's line.
                Log.Clear();
            }
            p.Wait(5);
            AssertEnd(1);
            Assert.True(Logged("END GAME GOOD!"));
            // Four different sentence indexes mean no sentence was asked twice.
            Assert.Equal(4, sentences.Distinct().Count());
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_animal_costs_one_life_and_is_disabled_for_the_question()
        {
            Player p = Start("AnimalsRecognitionGame");
            WaitUntil(p, () => CanClick(p));
            int wrong = WrongSlot(p);
            p.Click("slot" + wrong);
            WaitUntil(p, () => CanClick(p));
            Assert.Equal(2, Game(p).lifeHud.lifes);
            // The wrong slot's collider is turned off for the rest of the question, so clicking it
            // again adds no "Bad!" line and costs no life.
            Assert.False(Game(p).AnimalsSequence[wrong].GetComponent<BoxCollider2D>().enabled);
            p.Click("slot" + wrong);
            p.Wait(2);
            Assert.Equal(1, Count("Bad!"));
            Assert.Equal(2, Game(p).lifeHud.lifes);
            p.Click("slot" + RightSlot(p));
            Assert.True(Logged("Good!"));
        }

        [Fact]
        public void Three_wrong_animals_lose()
        {
            Player p = Start("AnimalsRecognitionGame");
            WaitUntil(p, () => CanClick(p));
            int first = WrongSlot(p);
            p.Click("slot" + first);
            WaitUntil(p, () => CanClick(p));
            // The second wrong click skips the first, disabled slot. With three slots and one
            // right, both wrong ones are then used up, so the third wrong click has to come in the
            // next question.
            p.Click("slot" + WrongSlot(p, first));
            WaitUntil(p, () => CanClick(p));
            p.Click("slot" + RightSlot(p));
            // The log is not cleared here, so a count of 2 means the second question has been
            // posed.
            WaitUntil(p, () => Count("Good animal position") == 2 && CanClick(p));
            p.Click("slot" + WrongSlot(p));
            p.Wait(1);
            AssertEnd(0);
            Assert.True(Logged("END GAME BAD!"));
        }

        [Fact]
        public void The_next_question_waits_for_the_praise_clip()
        {
            Player p = Start("AnimalsRecognitionGame");
            WaitUntil(p, () => CanClick(p));
            p.Click("slot" + RightSlot(p));
            float clicked = Time.time;
            WaitUntil(p, () => Count("Good animal position") == 2);
            // Roco comes up in 0.8 s, the praise (1.5 or 2 s long) plays, then the animal leaves in 0.5 s.
            float[] praise = Game(p).goodsFX.Select(c => c.length).ToArray();
            // For example, a 1.5 s praise clip gives 0.8 + 1.5 + 0.5 = 2.8 s, and a 2 s clip gives
            // 3.3 s, each within 0.1 s.
            Assert.Contains(praise, len => Math.Abs(Time.time - clicked - (0.8f + len + 0.5f)) < 0.1f);
            // Exactly one of the two praise sounds has played.
            Assert.Equal(1, Count("sound: bravo") + Count("sound: welldone"));
        }
    }

    /// <summary>The tree whose sign shows the logged good sentence sends the banana to the basket.</summary>
    public class BananaKingCollectorTests : ChoiceGameTest
    {
        static global::BananaKingCollector Game(Player p) => (global::BananaKingCollector)p.Game;

        /// <summary>The tree showing the sentence logged last, as a child reading the signs finds it.</summary>
        int GoodTree(Player p) =>
            Array.FindIndex(Game(p).TreeSentenceSequence, t => t.CurrentChild != null && t.CurrentChild.name == Log.Last(l => l.StartsWith("good")));

        /// <summary>
        /// Returns a tree name such as "tree2"; skip leaves out one more index.
        /// </summary>
        string BadTree(Player p, int skip = -1) => "tree" + Enumerable.Range(0, 3).First(i => i != GoodTree(p) && i != skip);

        /// <summary>
        /// Finds the spawned effect by its clone name.
        /// </summary>
        static Vector3 Fx(string name) => Player.Find(name + "(Clone)").transform.position;

        [Fact]
        public void Picking_ToAsk_good_sentences_wins()
        {
            Player p = Start("BananaKingCollector");
            for (int i = 0; i < 5; i++)
            {
                WaitUntil(p, () => CanClick(p));
                // Good sentences use sign children 0 to 9; a bad tree shows one of 10 to 26.
                Assert.InRange(Game(p).TreeSentenceSequence[GoodTree(p)].CurrentChildIndex, 0, 9);
                p.Click("tree" + GoodTree(p));
                // Waits for exactly i + 1 good sounds, so each round waits for its own answer.
                WaitUntil(p, () => Count("sound: good") == i + 1);
                Assert.Equal(1, Game(p).Tarzan.CurrentChildIndex);
                // After a good tree Tarzan shows child 1, and the banana effect sits at the
                // basket's position.
                Assert.Equal(Game(p).Cos.position, Fx("BananaFx"));
            }
            p.Wait(1);
            AssertEnd(1);
            Assert.Equal(5, Count("Good!"));
            AssertNoExceptions();
        }

        [Fact]
        public void A_bad_tree_drops_the_banana_on_Tarzan_and_costs_one_life()
        {
            Player p = Start("BananaKingCollector");
            WaitUntil(p, () => CanClick(p));
            string bad = BadTree(p);
            p.Click(bad);
            // After a bad tree Tarzan shows child 2, and the hit effect appears at tarzanHead.
            WaitUntil(p, () => Game(p).Tarzan.CurrentChildIndex == 2);
            Assert.Equal(2, Game(p).lifeHud.lifes);
            Assert.Equal(Build.Get<Transform>(p.Game, "tarzanHead").position, Fx("Hit"));
            Assert.InRange(Game(p).TreeSentenceSequence.First(t => t.name == bad).CurrentChildIndex, 10, 26);
            WaitUntil(p, () => CanClick(p));
            p.Click(bad);
            p.Wait(3);
            Assert.Equal(1, Count("Bad!"));
            Assert.Equal(2, Game(p).lifeHud.lifes);
        }

        [Fact]
        public void Three_bad_trees_lose()
        {
            Player p = Start("BananaKingCollector");
            WaitUntil(p, () => CanClick(p));
            string first = BadTree(p);
            p.Click(first);
            WaitUntil(p, () => CanClick(p));
            // The index is read back from the name: "tree1"[4] - '0' gives 1. This works because
            // indexes run only from 0 to 2.
            p.Click(BadTree(p, first[4] - '0'));
            WaitUntil(p, () => CanClick(p));
            p.Click("tree" + GoodTree(p));
            // Two "good" lines mean the second question has begun. The two bad trees of the first
            // question were already used, so the third bad click needs a new question.
            WaitUntil(p, () => Log.Count(l => l.StartsWith("good")) == 2 && CanClick(p));
            p.Click(BadTree(p));
            p.Wait(3);
            AssertEnd(0);
        }
    }

    /// <summary>The sentence plays; its end sign (? ! .) is the answer once it has ended.</summary>
    public class SignRecognitionGameTests : ChoiceGameTest
    {
        /// <summary>The sign the child heard (the sound line of the sentence played last), or the wrong-th sign after it.</summary>
        string Heard(Player p, int wrong = 0)
        {
            // Substring(7) drops the "sound: " prefix, so "sound: ?" gives "?".
            string sign = Log.Last(l => l == "sound: ?" || l == "sound: !" || l == "sound: .").Substring(7);
            string[] names = { "question", "exclaim", "period" };
            int i = Array.IndexOf(new[] { "?", "!", "." }, sign);
            // wrong shifts round the three names: heard "!" (index 1) with wrong 1 gives "period",
            // and with wrong 2 gives "question".
            return names[(i + wrong) % 3];
        }

        static bool Playing(Player p)
        {
            SoundClip[] songs = Build.Get<SoundClip[]>(p.Game, "SongsFX");
            // True while the song at the game's qIndex is still playing, as SoundManager reports
            // it.
            return SoundManager.getInstance().IsPlaying(songs[Build.Get<int>(p.Game, "qIndex")]);
        }

        [Fact]
        public void Naming_ToAsk_signs_wins()
        {
            Player p = Start("SignRecognitionGame");
            for (int i = 0; i < 5; i++)
            {
                p.Wait(2);
                p.Click(Heard(p));
                p.Wait(2);
            }
            AssertEnd(1);
            Assert.Equal(5, Count("Good!"));
            Assert.True(Logged("END GAME GOOD!"));
            AssertNoExceptions();
        }

        [Fact]
        public void Clicks_wait_for_the_sentence_and_relisten_replays_it()
        {
            Player p = Start("SignRecognitionGame");
            // The last line right after start is taken as the sentence's sound, so its count shows
            // whether relisten played it again.
            string sound = Log.Last();
            p.Click(Heard(p));
            // While the sentence plays, both the answer and relisten are ignored.
            p.Click("relisten");
            Assert.False(Logged("Good!"));
            Assert.Equal(1, Count(sound));
            WaitUntil(p, () => !Playing(p));
            p.Click("relisten");
            Assert.Equal(2, Count(sound));
            // Relisten restarted the sentence, so answers are blocked again until it ends.
            p.Click(Heard(p));
            Assert.False(Logged("Good!"));
            WaitUntil(p, () => !Playing(p));
            p.Click(Heard(p));
            Assert.True(Logged("Good!"));
        }

        [Fact]
        public void A_wrong_sign_costs_one_life_and_is_disabled()
        {
            Player p = Start("SignRecognitionGame");
            p.Wait(2);
            string wrong = Heard(p, 1);
            p.Click(wrong);
            Assert.Equal(2, Lives(p, "lifeHud"));
            // The mouth whose parent also holds the clicked sign shows child 2 after the wrong
            // answer.
            Assert.Equal(2, Build.Get<ObjectSequence[]>(p.Game, "monkeyMouths").First(m => m.transform.parent.Find(wrong)).CurrentChildIndex);
            p.Wait(2);
            // Clicking the same wrong sign again must add no "Bad!" line and no lost life.
            p.Click(wrong);
            Assert.Equal(1, Count("Bad!"));
            Assert.Equal(2, Lives(p, "lifeHud"));
            p.Click(Heard(p));
            Assert.True(Logged("Good!"));
        }

        [Fact]
        public void Three_wrong_signs_lose()
        {
            Player p = Start("SignRecognitionGame");
            p.Wait(2);
            p.Click(Heard(p, 1));
            p.Wait(2);
            // One wrong and then the right sign end the first question, and the 4 s wait lets the
            // next one play. With one wrong sign already used there, the second question gives the
            // other two wrong clicks, at offsets 1 and 2.
            p.Click(Heard(p));
            p.Wait(4);
            p.Click(Heard(p, 1));
            p.Wait(2);
            p.Click(Heard(p, 2));
            AssertEnd(0);
            Assert.True(Logged("END GAME BAD!"));
        }
    }

    /// <summary>A name plays; true for names 0 to 7, false for the rest; toAsk questions end the game.</summary>
    public class TarzanNameGameTests : ChoiceGameTest
    {
        /// <summary>The right (or wrong) answer to the name asked last.</summary>
        string Answer(bool right = true) => Log.Last(l => l.StartsWith("asking for")).EndsWith("correct") == right ? "true" : "false";

        static string Mouth(Player p) => ((global::TarzanNameGame)p.Game).tarzanMouthAnim.CurrentState;

        [Fact]
        public void Answering_toAsk_names_wins()
        {
            Player p = Start("TarzanNameGame");
            for (int i = 0; i < 7; i++)
            {
                // An idle mouth means the name has finished playing and answers are taken.
                WaitUntil(p, () => Mouth(p) == "idle");
                p.Click(Answer());
                p.Wait(1);
            }
            AssertEnd(1);
            Assert.Equal(7, Count("good click"));
            // Seven questions were asked, each answered right.
            Assert.Equal(7, Count("asking for"));
            AssertNoExceptions();
        }

        [Fact]
        public void Answers_and_replay_wait_for_the_name_to_end()
        {
            Player p = Start("TarzanNameGame");
            string name = Log.Last();
            // Replay and the answer are both ignored while the name still plays.
            p.Click("replay");
            p.Click(Answer());
            Assert.Equal(1, Count(name));
            Assert.False(Logged("good click"));
            p.Wait(1.5f);
            // After 1.5 s the name has ended, so replay plays it again and the mouth talks; the
            // answer right after is ignored until 1.5 s more have passed.
            p.Click("replay");
            Assert.Equal(2, Count(name));
            Assert.Equal("talk", Mouth(p));
            p.Click(Answer());
            Assert.False(Logged("good click"));
            p.Wait(1.5f);
            p.Click(Answer());
            Assert.True(Logged("good click"));
        }

        [Fact]
        public void Hovering_fades_a_button_and_leaving_restores_it()
        {
            Player p = Start("TarzanNameGame");
            SpriteRenderer button = Player.Find("true").GetComponent<SpriteRenderer>();
            p.Hover(button.gameObject);
            p.Wait(0.5f);
            // Hovering for 0.5 s fades the button to alpha 0.75, checked to two decimals.
            Assert.Equal(0.75f, button.color.a, 2);
            // Moving the pointer to (0, -4.5) must leave the button and restore full white at
            // once.
            p.MoveMouse(new Vector3(0, -4.5f));
            Assert.Equal(Color.white, button.color);
        }

        [Fact]
        public void A_wrong_answer_costs_one_life_and_still_counts_as_a_question()
        {
            Player p = Start("TarzanNameGame");
            // With one question to ask, the game ends won after the wrong answer to it.
            ((global::TarzanNameGame)p.Game).toAsk = 1;
            p.Wait(1.5f);
            p.Click(Answer(false));
            // The repeated wrong answer costs a life only once.
            p.Click(Answer(false));
            Assert.Equal(1, Count("bad click"));
            Assert.Equal(2, Lives(p, "lifeHUD"));
            p.Wait(1);
            AssertEnd(1);
            // Only one question was asked, so the wrong answer still ended the game, and it ended
            // won.
            Assert.Equal(1, Count("asking for"));
        }

        [Fact]
        public void Three_wrong_answers_lose()
        {
            Player p = Start("TarzanNameGame");
            for (int i = 0; i < 3; i++)
            {
                p.Wait(1.5f);
                // Each wrong answer waits until the name has played and the mouth is idle.
                WaitUntil(p, () => Mouth(p) == "idle");
                p.Click(Answer(false));
            }
            p.Frame();
            AssertEnd(0);
            Assert.True(Logged("End game Bad"));
        }
    }

    /// <summary>ParrotFeatherGame: after the spoken question, the child clicks the right one of three answer cards.</summary>
    public class ParrotFeatherGameTests : ChoiceGameTest
    {
        /// <summary>
        /// A card is right when the answer its answerSequence index picks shows child 0.
        /// </summary>
        static ParrotAnswerQuestion[] Cards(Player p, bool right) => ((global::ParrotFeatherGame)p.Game).variante
            .Where(v => (v.answers[v.answerSequence.CurrentChildIndex].CurrentChildIndex == 0) == right).ToArray();

        [Fact]
        public void Five_right_cards_win()
        {
            Player p = Start("ParrotFeatherGame");
            for (int i = 0; i < 5; i++)
            {
                p.Wait(1.1f);
                p.Click(Cards(p, true)[0].gameObject);
                // Waits 1.1 s for the question and 4.1 s for the right answer to play out before
                // the next round.
                p.Wait(4.1f);
            }
            Assert.Equal(5, Count("good click"));
            // Five different answer sounds mean no answer was repeated.
            Assert.Equal(5, Log.Where(l => l.StartsWith("sound: answer-")).Distinct().Count());
            AssertEnd(1);
            AssertNoExceptions();
        }

        [Fact]
        public void A_wrong_card_leaves_and_costs_a_life_once()
        {
            Player p = Start("ParrotFeatherGame");
            p.Wait(1.1f);
            ParrotAnswerQuestion wrong = Cards(p, false)[0];
            p.Click(wrong.gameObject);
            p.Click(wrong.gameObject);
            Assert.Equal(1, Count("bad click!"));
            Assert.Equal(2, Lives(p, "lifeHUD"));
            p.Wait(1);
            // One second after the wrong click the card has moved away to x -17.29.
            Assert.Equal(-17.29f, wrong.transform.position.x, 2);
            p.Click(Cards(p, true)[0].gameObject);
            Assert.Equal(1, Count("good click"));
        }

        [Fact]
        public void Three_wrong_cards_lose()
        {
            Player p = Start("ParrotFeatherGame");
            p.Wait(1.1f);
            // Every wrong card of the first question is clicked, then the right one to move on.
            // The losing wrong click comes 5.2 s later, in the second question.
            foreach (ParrotAnswerQuestion card in Cards(p, false))
            {
                p.Click(card.gameObject);
            }
            p.Click(Cards(p, true)[0].gameObject);
            p.Wait(5.2f);
            p.Click(Cards(p, false)[0].gameObject);
            AssertEnd(0);
        }

        [Fact]
        public void The_sound_button_replays_the_answer_once_it_has_ended()
        {
            Player p = Start("ParrotFeatherGame");
            p.Wait(1.1f);
            string answer = Log.Last(l => l.StartsWith("sound: answer-"));
            p.Click("Sound");
            // The Sound button is ignored while the answer is still playing.
            Assert.Equal(1, Count(answer));
            p.Wait(1);
            p.Click("Sound");
            // One second later the answer has ended, and the button plays it again.
            Assert.Equal(2, Count(answer));
        }
    }
}
