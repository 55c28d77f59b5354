using System.Linq;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// The builders of MatchVocalaOrConsoana, AnimalsRecognitionGame, BananaKingCollector, SignRecognitionGame,
/// TarzanNameGame and ParrotFeatherGame: games where a child answers by clicking one of a few choices.
/// </summary>
public static partial class Scenes
{
    /// <summary>An ObjectSequence with a box collider, its children named by childName.</summary>
    static ObjectSequence ClickSeq(string name, int count, System.Func<int, string> childName, float x, float y, float width = 2, float height = 2)
    {
        // The box collider goes on the sequence object itself, not on its children, sized width by
        // height (2 by 2 unless given).
        ObjectSequence seq = Build.Seq(name, null, count, childName, x, y);
        Build.Box(seq.gameObject, width, height);
        return seq;
    }

    public static void MatchVocalaOrConsoana(Player p)
    {
        // Children 0 to 7 are the Romanian vowels, the rest the consonants.
        string[] letters =
        {
            "a", "ă", "â", "e", "i", "î", "o", "u",
            "b", "c", "d", "f", "g", "h", "j", "l", "m", "n", "p", "r", "s", "ș", "t", "ț", "v", "z"
        };
        var game = Build.Obj("Game").AddComponent<global::MatchVocalaOrConsoana>();
        Build.Set(game, "life", Build.Lives(3));
        game.starsFX = Build.Fx("Stars");
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.letter = Build.Seq("Letter", null, letters.Length, i => letters[i], 0, 1.5f);
        // Index 0 is the vowel box on the left (x -4) and index 1 the consonant box on the right
        // (x 4), each 3 by 2.
        game.boxes = new[] { Build.Solid("vowel", null, -4, -2.5f, 3, 2), Build.Solid("consonant", null, 4, -2.5f, 3, 2) };
        game.tufisRenderer = Build.Pic("Bush", null, 0, -4).GetComponent<SpriteRenderer>();
        game.tufisRenderer.sortingLayerName = "foreground2";
        game.toAsk = 5;
    }

    public static void AnimalsRecognitionGame(Player p)
    {
        // Sentence n describes animal n; every slot lists the same animals in the same order.
        string[] animals = { "lion", "monkey", "elephant", "giraffe", "zebra", "parrot" };
        string[] sentences =
        {
            "It has a mane and roars", "It swings from tree to tree", "It has a trunk",
            "It has the longest neck", "It has black and white stripes", "It is a bird that can talk"
        };
        var game = Build.Obj("Game").AddComponent<global::AnimalsRecognitionGame>();
        game.ClickFX = Build.Clip("click", 0.2f);
        game.badFX = Build.Clip("bad");
        game.goodsFX = new[] { Build.Clip("bravo", 1.5f), Build.Clip("welldone", 2) };
        game.lifeHud = Build.Lives(3);
        // Child 0 is the happy pose and child 1 the sad one.
        game.Roco = Build.Seq("Roco", null, 2, i => i == 0 ? "happy" : "sad", 6, -0.5f);
        game.Cadru = Build.Pic("Frame", null, 0, 6.8f).transform;
        game.SentenceSequence = Build.Seq("Sentence", game.Cadru, sentences.Length, i => sentences[i], 0, 6.8f);
        game.AnimalsSequence = new ObjectSequence[3];
        // There are three slots, at x -5, 0 and 5, and each holds all six animals as children 0 to
        // 5.
        for (int s = 0; s < 3; s++)
        {
            // The animals stand on their feet: the pivot is at the bottom, the picture and collider above it.
            ObjectSequence slot = ClickSeq("slot" + s, animals.Length, i => animals[i], -5 + 5 * s, -15);
            // With size 3 by 3 and an offset of 1.5 upward, the collider spans from the pivot to 3
            // units above it.
            slot.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
            slot.GetComponent<BoxCollider2D>().offset = new Vector2(0, 1.5f);
            game.AnimalsSequence[s] = slot;
        }
        game.ToAsk = 4;
    }

    public static void BananaKingCollector(Player p)
    {
        // Every tree's sign lists the good sentences at 0 to 9 and the bad ones at 10 to 26.
        var game = Build.Obj("Game").AddComponent<global::BananaKingCollector>();
        game.lifeHud = Build.Lives(3);
        game.ClickFX = Build.Clip("click", 0.2f);
        game.GoodFX = Build.Clip("good");
        game.BadFX = Build.Clip("bad");
        Build.Set(game, "starsFX", Build.Fx("Stars"));
        Build.Set(game, "bananaFX", Build.Fx("BananaFx"));
        Build.Set(game, "hitFX", Build.Fx("Hit"));
        game.Cos = Build.Pic("Basket", null, 7, -4).transform;
        // Child 0 is idle, 1 happy and 2 hit.
        game.Tarzan = Build.Seq("Tarzan", null, 3, i => new[] { "idle", "happy", "hit" }[i], 0, -3);
        // The head is only a point that moves with Tarzan (a child after his three pictures, never shown).
        Build.Set(game, "tarzanHead", Build.Obj("Head", game.Tarzan.transform, 0, -1.5f).transform);
        game.Banane = new Transform[3];
        game.TreeSentenceSequence = new ObjectSequence[3];
        for (int t = 0; t < 3; t++)
        {
            // Bush t and tree t's sign share an x (-5, 0 or 5), and the sign sits 2 units higher,
            // at y 4.
            game.Banane[t] = Build.Pic("Bush" + t, null, -5 + 5 * t, 2).transform;
            // Bad children keep their overall index in their names (bad10 to bad26), which gives
            // 10 good and 17 bad. Each sign's collider is 4 by 1.5.
            game.TreeSentenceSequence[t] = ClickSeq("tree" + t, 27, i => i < 10 ? "good" + i : "bad" + i, -5 + 5 * t, 4, 4, 1.5f);
        }
        game.Banana = Build.Seq("Banana", Build.Prefabs, 2, i => i == 0 ? "whole" : "peeled");
        game.ToAsk = 5;
        game.posY = 2;
        game.d = 0.5f;
        game.str = 20;
        game.vibr = 10;
    }

    public static void SignRecognitionGame(Player p)
    {
        // The sentence clips' positions give their end sign: 0 to 14 "?", 15 to 31 "!", the rest ".".
        var game = Build.Obj("Game").AddComponent<global::SignRecognitionGame>();
        game.lifeHud = Build.Lives(3);
        // With 40 clips, the ranges above give 15 ending in "?", 17 in "!" and 8 (32 to 39) in
        // ".".
        game.Songs = Build.Clips("sentence", 40, 2);
        game.GoodFX = Build.Clip("good");
        game.BadFX = Build.Clip("bad");
        game.RelistenButton = Build.Solid("relisten", null, 7, 3.5f, 1.5f, 1.5f);
        // signs[m] and names[m] go to monkey m, so monkey 0 carries "?", monkey 1 "!" and monkey 2
        // ".".
        string[] signs = { "?", "!", "." };
        string[] names = { "question", "exclaim", "period" };
        game.Signs = new GameObject[3];
        game.monkeyMouths = new ObjectSequence[3];
        game.monkeyAnimators = new Animator[3];
        for (int m = 0; m < 3; m++)
        {
            GameObject monkey = Build.Pic("Monkey" + m, null, -5 + 5 * m, 0);
            game.monkeyAnimators[m] = monkey.AddComponent<Animator>();
            // Mouth children are 0 idle, 1 good and 2 bad.
            game.monkeyMouths[m] = Build.Seq("Mouth", monkey.transform, 3, i => new[] { "idle", "good", "bad" }[i], -5 + 5 * m, 0.5f);
            game.Signs[m] = Build.Solid(names[m], monkey.transform, -5 + 5 * m, -3);
            game.Signs[m].AddComponent<SignIndex>().sign = signs[m];
        }
        game.canClick = true;
        game.ToAsk = 5;
    }

    public static void TarzanNameGame(Player p)
    {
        // Names 0 to 7 are to be answered true, 8 to 21 false.
        var game = Build.Obj("Game").AddComponent<global::TarzanNameGame>();
        game.tarzanMouthAnim = Build.Pic("Tarzan", null, 0, 1).AddComponent<Animator>();
        // The 22 clips are 8 true names (0 to 7) and 14 false ones (8 to 21).
        game.questionSounds = Build.Clips("name", 22, 1.5f);
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.replayBtn = Build.Solid("replay", null, 6, 3.5f, 1.5f, 1.5f);
        game.trueButton = Build.Solid("true", null, -3, -3);
        game.falseButton = Build.Solid("false", null, 3, -3);
        game.lifeHUD = Build.Lives(3);
        game.toAsk = 7;
    }

    public static void ParrotFeatherGame(Player p)
    {
        // Five questions; answer 0 of each is the right one.
        string[] questions = { "sky", "snow", "grass", "sun", "night" };
        string[][] answers =
        {
            new[] { "blue", "red", "black" }, new[] { "white", "green", "brown" }, new[] { "green", "pink", "grey" },
            new[] { "yellow", "purple", "blue" }, new[] { "black", "white", "orange" }
        };
        var game = Build.Obj("ParrotFeatherGame").AddComponent<global::ParrotFeatherGame>();
        game.lifeHUD = Build.Lives();
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.toAsk = 5;
        // Clip i is built from questions[i], so both clip arrays keep the questions' order.
        game.questionsFX = questions.Select(q => Build.Clip("question-" + q, 1)).ToArray();
        game.answersFX = questions.Select(q => Build.Clip("answer-" + q, 1)).ToArray();

        // The three cards, at the heights the game gives them; it slides them in from the left.
        float[] heights = { 4.29f, 2.735f, 1.18f };
        game.variante = new ParrotAnswerQuestion[3];
        // Consecutive heights are 1.555 apart.
        for (int i = 0; i < 3; i++)
        {
            GameObject card = Build.Pic("Card" + i, null, -1.94f, heights[i]);
            // The colliders are 1.4 high, so cards 1.555 apart leave a 0.155 gap and the three
            // colliders never overlap.
            Build.Box(card, 3.2f, 1.4f);
            var variant = card.AddComponent<ParrotAnswerQuestion>();
            // Feather children 0 to 2 are RedFeather, GreenFeather and BlueFeather.
            variant.feather = Build.Seq("Feather", card.transform, 3, f => new[] { "Red", "Green", "Blue" }[f] + "Feather", -3, heights[i]);
            variant.answerSequence = Nest("Answers", card.transform, -1.6f, heights[i], questions, answers);
            // Cast throws when ToArray meets a saved component that is not an ObjectSequence.
            variant.answers = variant.answerSequence.SavedComponents.Cast<ObjectSequence>().ToArray();
            game.variante[i] = variant;
        }
        game.answer = Build.Seq("Question", null, questions.Length, i => questions[i], 5, 4);

        GameObject frame = Build.Pic("Frame", null, -2, -3);
        game.finalAnswerCadru = frame.GetComponent<SpriteRenderer>();
        // Child i shows the right answer to question i with "!" added, e.g. "blue!" for "sky".
        game.finalAnswerWords = Build.Seq("FinalAnswer", frame.transform, questions.Length, i => answers[i][0] + "!", -2, -3);
        // FlyTo sits at the frame's point (-2, -3).
        game.flyToTarget = Build.Obj("FlyTo", null, -2, -3).transform;

        Build.Set(game, "roco", Build.Pic("Roco", null, 5, 1).GetComponent<SpriteRenderer>());
        // Each of these sprites comes from Named: a Build.Blank sprite given the name shown.
        Build.Set(game, "rocoDefaultSprite", Named("roco"));
        Build.Set(game, "rocoSadSprite", Named("roco-sad"));
        Build.Set(game, "rocoHappySprite", Named("roco-happy"));
        Build.Set(game, "rocoTalkSprites", new[] { Named("roco-talk0"), Named("roco-talk1"), Named("roco-talk2") });
        Build.Set(game, "tarzanMouthAnimator", Build.Obj("Mouth", null, 5, 0).AddComponent<Animator>());
        GameObject sound = Build.Pic("Sound", null, 7, -3.5f);
        Build.Box(sound);
        Build.Set(game, "soundButton", sound);
    }

    static Sprite Named(string name)
    {
        Sprite sprite = Build.Blank();
        sprite.name = name;
        return sprite;
    }
}
