using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Characters;
using EduUtils.Visual;
using UnityEngine;

/// <summary>The builders of the bridge, the rocks, the polite signs, the car race and the banana race.</summary>
public static partial class Scenes
{
    /// <summary>An object sequence whose children are blank pictures with the given names.</summary>
    static ObjectSequence Named(string name, Transform parent, float x, float y, params string[] names) =>
        Build.Seq(name, parent, names.Length, i => names[i], x, y);

    public static void BridgeWordsManager(Player p)
    {
        string[] groups = { "animals", "fruits", "colors", "numbers" };
        string[][] words =
        {
            new[] { "cat", "dog", "cow", "pig", "fox" },
            new[] { "apple", "pear", "plum", "fig", "lime" },
            new[] { "red", "blue", "green", "pink", "gray" },
            new[] { "one", "two", "three", "four", "five" }
        };
        // The board: child 0 holds the word groups (paired 0 with 1, 2 with 3), each a sequence of its words.
        GameObject board = Build.Pic("Board", Build.Prefabs);
        Build.Box(board, 2.5f, 1);
        GameObject sets = Build.Obj("Words", board.transform);
        for (int g = 0; g < groups.Length; g++)
        {
            Named("g" + g, sets.transform, 0, 0, words[g]);
        }
        sets.AddComponent<ObjectSequence>();
        board.AddComponent<BridgeBoardWords>();
        var foot = Build.Obj("Tarzan", null, -6, -4).AddComponent<BridgeBoardFoot>();
        foot.footPrefab = Build.Pic("Foot", Build.Prefabs).transform;

        // Board sets start above the screen and come down to y = 0: five rows of two, row 1 at the bottom.
        GameObject positions = Build.Obj("BoardPositions", null, 0, 10.85f);
        for (int i = 0; i < 10; i++)
        {
            Build.Obj("P" + i, positions.transform, i % 2 == 0 ? -1.6f : 1.6f, 10.85f - 4 + 2 * (i / 2));
        }
        // The mouse drops in with the asked group from the top right, and leaves to the right.
        GameObject mouse = Build.Pic("Mouse", null, 6.5f, 7);
        var game = Build.Obj("Game").AddComponent<global::BridgeWordsManager>();
        game.questionGroup = Named("Question", mouse.transform, 6.5f, 7, groups);
        game.mouse = mouse.transform;
        game.mousePositions = new[]
        {
            Build.Obj("MouseOut", null, 12, 3.5f).transform,
            Build.Obj("MouseTop", null, 6.5f, 7).transform,
            Build.Obj("MouseDown", null, 6.5f, 3.5f).transform
        };
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.boardPrefab = board.AddComponent<ObjectSequence>();
        game.tarzanMouth = Named("Mouth", null, -6, 3, "shut", "smile", "frown");
        game.boardPozitions = positions.transform;
        game.foot = foot;
        game.life = Build.Lives();
        game.toAsk = 2;
    }

    public static void RockWordsManager(Player p)
    {
        // Two sentences of six rows: the first word on the start rock, then rows of one or two stones
        // (<row>_1 the right word, <row>_2 the wrong one); each word carries its frame.
        string[][] sentences =
        {
            new[] { "1_1", "2_1", "2_2", "3_1", "4_1", "4_2", "5_1", "6_1", "6_2" },
            new[] { "1_1", "2_1", "2_2", "3_1", "3_2", "4_1", "5_1", "5_2", "6_1" }
        };
        GameObject rock = Build.Pic("Rock", Build.Prefabs);
        for (int s = 0; s < sentences.Length; s++)
        {
            GameObject set = Build.Obj("Set" + s, rock.transform);
            foreach (string name in sentences[s])
            {
                GameObject word = Build.Pic(name, set.transform);
                Build.Box(word, 1.2f, 0.6f);
                Build.Pic("frame", word.transform);
                Build.Pic("text", word.transform);
            }
            set.AddComponent<ObjectSequence>();
        }
        // A start position, then five pairs of stones (one above the other) towards the right.
        GameObject positions = Build.Obj("RockPositions");
        Build.Obj("R0", positions.transform, -5.2f, -1.5f);
        for (int i = 1; i <= 10; i++)
        {
            Build.Obj("R" + i, positions.transform, -3.2f + 2 * ((i - 1) / 2), i % 2 == 1 ? 0.2f : -2.6f);
        }
        GameObject tarzan = Build.Pic("Tarzan", null, -7.2f, -0.6f);
        var game = Build.Obj("Game").AddComponent<global::RockWordsManager>();
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.tarzan = tarzan.transform;
        game.tarzanAnim = tarzan.AddComponent<Animator>();
        game.rockPositions = positions.transform;
        game.firstWord = Build.Obj("FirstWord", null, -7, 4).transform;
        game.beach = Build.Pic("Beach", null, -7.5f, 0).transform;
        game.rockPrefab = rock.AddComponent<ObjectSequence>();
        game.rockForLevel2And3 = Build.Pic("ExtraRock", null, -7.2f, -1.12f);
        game.rockForLevel2And3.SetActive(false);
        game.life = Build.Lives();
        game.toAsk = 2;
    }

    public static void TarzanPoliteSentencesGame(Player p)
    {
        string[] sentences =
        {
            "please", "thanks", "sorry", "hello", "welcome", "pardon", "goodbye", "kindly", "cheers", "excuse",
            "gimme", "move", "shut", "hurry", "mine", "scram", "boring", "dumb", "whatever", "ugh",
            "out", "now", "quiet", "stop", "bah", "meh", "nope", "go"
        };
        GameObject sign = Build.Pic("Sign", Build.Prefabs);
        Build.Box(sign, 6, 1.2f);
        var pancart = sign.AddComponent<Pancart>();
        Build.Set(pancart, "pancartSeqeunce", Named("Sentence", sign.transform, 0, 0, sentences));
        Build.Set(pancart, "stateSequence", Named("Mark", sign.transform, 2.5f, 0, "GOOD", "BAD", "UNCHECKED"));
        var game = Build.Obj("Game").AddComponent<global::TarzanPoliteSentencesGame>();
        game.lifeHud = Build.Lives();
        game.GoodFX = Build.Clip("good");
        game.BadFX = Build.Clip("bad");
        Build.Set(game, "starsFX", Build.Fx("Stars"));
        Build.Set(game, "tarzanHead", Named("Head", null, -6, 0, "calm", "glad", "cross"));
        Build.Set(game, "pancartPrefab", pancart);
    }

    public static void TarzanRaceGame(Player p)
    {
        // The car drives round the screen four times; its trigger meets the stones left on its way.
        GameObject car = Build.Pic("Car", null, -6, -3.5f);
        Build.Box(car, 1, 0.6f).isTrigger = true;
        Build.Body(car, RigidbodyType2D.Kinematic);
        var path = car.AddComponent<DOTweenPath>();
        path.wps = new List<Vector3> { new Vector3(6, -3.5f), new Vector3(6, 3.5f), new Vector3(-6, 3.5f), new Vector3(-6, -3.5f) };
        path.duration = 8;
        path.loops = 4;
        ObjectSequence stone = Named("Stone", Build.Prefabs, 0, 0, "rock", "pebble", "boulder");
        Build.Box(stone.gameObject, 0.8f, 0.8f);
        var game = Build.Obj("Game").AddComponent<global::TarzanRaceGame>();
        game.life = Build.Lives();
        game.GoodFX = Build.Clip("good");
        game.BadFX = Build.Clip("bad");
        game.StonesSequence = stone;
        game.PoofFX = Build.Fx("Poof");
        game.Car = path;
        game.stoneSpawnDelayMinTime = 1;
        game.stoneSpawnDelayMaxTime = 2;
        game.bufferIndexMin = 0.15f;
        game.bufferIndexMax = 0.25f;
        game.maxStoneNumber = 3;
    }

    public static void BananaRaceGame(Player p)
    {
        string[] words = { "cat", "dog", "cow", "pig", "hen", "fox", "owl", "bee", "ant", "elk", "yak", "emu", "ram", "bat" };
        GameObject box = Build.Obj("WordBox", null, -12, 3.5f);
        // A flag: its word sequence, each word a sequence of three pictures; the trigger is on the root.
        GameObject flag = Build.Obj("Flag", Build.Prefabs);
        Build.Box(flag, 0.8f, 0.8f).isTrigger = true;
        GameObject flagWords = Build.Obj("FlagWords", flag.transform);
        foreach (string word in words)
        {
            Named(word, flagWords.transform, 0, 0, "picture", "letter", "outline");
        }
        flag.AddComponent<FlagNumberSequence>().FlagWordSequence = flagWords.AddComponent<ObjectSequence>();
        // Tarzan runs along the bottom; the arrows sit below him in the corners.
        ObjectSequence tarzan = Named("Tarzan", null, 0, -3.2f, "stand", "left", "right");
        Build.Box(tarzan.gameObject, 0.8f, 0.8f);
        Build.Body(tarzan.gameObject, RigidbodyType2D.Kinematic);
        var mover = tarzan.gameObject.AddComponent<ArrowKeyMover>();
        mover.speed = 6;
        GameObject left = Build.Pic("ArrowL", null, -8, -4.5f);
        GameObject right = Build.Pic("ArrowR", null, 8, -4.5f);
        Build.Box(left);
        Build.Box(right);
        var bg = Build.Pic("Background").AddComponent<BgRepeater>();
        bg.speed = 0.2f;
        var game = Build.Obj("Game").AddComponent<global::BananaRaceGame>();
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.wordsSound = new AudioClip[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            game.wordsSound[i] = Build.Clip(words[i], 0.8f);
        }
        game.Arrows = new[] { left.transform, right.transform };
        game.Mover = mover;
        game.lifeHUD = Build.Lives();
        game.tarzan = tarzan;
        game.boxWord = Named("Word", box.transform, -12, 3.5f, words);
        game.FlagWordsPrefab = flag.transform;
        game.bg = bg;
        game.starsFX = Build.Fx("Stars");
        game.poofFX = Build.Fx("Poof");
        game.toAsk = 4;
        game.spawnDelay = 1.2f;
        game.moveDuration = 4;
        game.maxFlagsPerRound = 5;
    }
}
