using System.Linq;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// The builders of ArrowGame, NufarWordsGame, StoneLetterGame and WordsGroupdDetector: three characters take turns,
/// and a podium ranks them.
/// </summary>
public static partial class Scenes
{
    /// <summary>The characters a child picks, one button each.</summary>
    static readonly string[] Heroes = { "Tiger", "Panda", "Koala" };

    /// <summary>Word groups, paired as even/odd neighbours (Animals with Fruits, Toys with Colors, Clothes with Body).</summary>
    static readonly string[] Groups = { "Animals", "Fruits", "Toys", "Colors", "Clothes", "Body" };

    static readonly string[][] Words =
    {
        new[] { "cat", "dog", "cow", "hen", "pig" },
        new[] { "apple", "pear", "plum", "fig", "lime" },
        new[] { "ball", "doll", "kite", "drum", "yoyo" },
        new[] { "red", "blue", "green", "pink", "grey" },
        new[] { "hat", "sock", "coat", "shoe", "scarf" },
        new[] { "hand", "nose", "ear", "knee", "foot" }
    };

    public static void ArrowGame(Player p)
    {
        var game = Build.Obj("ArrowGame").AddComponent<global::ArrowGame>();
        Build.Set(game, "life", Build.Lives());
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.correctWords = 4;
        game.toAsk = 3;
        game.gamePerCharacter = 1;

        GameObject arrow = Build.Pic("Arrow", null, 0, -4);
        var movement = arrow.AddComponent<ArrowMovement>();
        movement.centerPosition = new Vector3(0, 1.5f);
        Build.Set(game, "moveArrow", movement);
        game.arrow = arrow.transform;
        Build.Set(game, "hitArrowPrefab", Build.Pic("HitArrow", Build.Prefabs).transform);

        // The asked category, and eight word grids of three categories with four words each.
        game.schema = Build.Seq("Schema", null, 3, i => Groups[i], 0, 4);
        Transform board = Build.Obj("Board").transform;
        game.wordsOnBoard = new ObjectSequence[8];
        for (int i = 0; i < 8; i++)
        {
            ObjectSequence grid = Nest("G" + i, board, -6 + 4 * (i % 4), i < 4 ? 2.2f : 0.2f, Groups.Take(3).ToArray(),
                Words.Select(w => w.Take(4).ToArray()).ToArray());
            foreach (Transform word in grid.GetComponentsInChildren<Transform>(true).Where(t => t.childCount == 0))
            {
                Build.Box(word.gameObject, 1.6f, 0.8f);
            }
            game.wordsOnBoard[i] = grid;
        }

        // The selection panel waits off-screen; Init slides it to the centre.
        GameObject panel = Build.Obj("Selector", null, -25, 0);
        game.selector = panel.AddComponent<PlayerSelectionScreen>();
        game.selector.buttons = Buttons(panel.transform, -2.5f);

        GameObject podium = Build.Obj("Podium");
        var end = podium.AddComponent<RaceEndScreen>();
        end.overlay = Build.Pic("Overlay", podium.transform).GetComponent<SpriteRenderer>();
        end.content = Build.Obj("Content", podium.transform).transform;
        end.characters = Heroes.Select(_ => new ArrowCharacters()).ToArray();
        end.ranks = Ranks(end.content);
        podium.SetActive(false);
        game.endScreen = end;
    }

    public static void NufarWordsGame(Player p)
    {
        var game = Build.Obj("NufarWordsGame").AddComponent<global::NufarWordsGame>();
        Build.Set(game, "life", Build.Lives());
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.toAsk = 3;
        game.gamesPerCharacter = 1;
        // One spoken question a word of each group: "which are <group>, like <word>?"
        game.questionsFX = Enumerable.Range(0, 3).Select(g => new AudioArray
        {
            sounds = Words[g].Select(w => Build.Clip($"ask-{Groups[g]}-{w}", 1.5f)).ToArray()
        }).ToArray();
        game.mouth = Build.Obj("Mouth", null, -6, 0.5f).AddComponent<Animator>();
        game.reloadButton = Build.Pic("Replay", null, 7.5f, 3.5f);
        Build.Box(game.reloadButton);
        game.poofFX = Build.Fx("Poof");
        game.Frog = Build.Pic("Frog", Build.Prefabs).transform;

        // Seven lilies in a row, each with three groups of five words.
        Transform pond = Build.Obj("Pond").transform;
        game.WaterLily = new ObjectSequence[7];
        for (int i = 0; i < 7; i++)
        {
            ObjectSequence lily = Nest("Lily" + i, pond, -7.5f + 2.5f * i, -3, Groups.Take(3).ToArray(), Words);
            Build.Box(lily.gameObject, 2, 1.2f);
            game.WaterLily[i] = lily;
        }

        // The characters, each with a hand that throws the frog from its instance point.
        GameObject characters = Build.Obj("Characters", null, -6, 1.5f);
        foreach (string hero in Heroes)
        {
            GameObject body = Build.Pic(hero.ToLower(), characters.transform, -6, 1.5f);
            var anim = body.AddComponent<CharacterAnimController>();
            anim.Hand = Build.Pic("Hand", body.transform, -5.3f, 1.5f).transform;
            anim.InstancePoint = Build.Obj("InstancePoint", anim.Hand, -5, 1.8f).transform;
        }
        game.Characters = characters.AddComponent<ObjectSequence>();

        game.SelectorMain = Selector();

        GameObject stage = Build.Obj("Stage");
        game.stage = stage.AddComponent<NufarStage>();
        game.stage.characters = Heroes.Select(_ => new NufarCharacters()).ToArray();
        game.stage.ranks = Ranks(stage.transform);
        stage.SetActive(false);
    }

    public static void StoneLetterGame(Player p)
    {
        var game = Build.Obj("StoneLetterGame").AddComponent<global::StoneLetterGame>();
        Build.Set(game, "life", Build.Lives());
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.poofFX = Build.Fx("Poof");

        // Each animal shows what it waits for: 0 before the first stone, then 1 a vowel, 2 a consonant.
        GameObject animals = Build.Obj("Animals", null, -6.5f, 2.5f);
        foreach (string hero in Heroes)
        {
            Build.Seq(hero.ToLower(), animals.transform, 3, i => new[] { "Ready", "WantsVowel", "WantsConsonant" }[i], -6.5f, 2.5f);
        }
        game.AnimalSequence = animals.AddComponent<ObjectSequence>();

        // Six stones, shown from the first pick on: child 0 a vowel sequence, child 1 a consonant sequence.
        Transform river = Build.Obj("Stones").transform;
        game.StoneSequence = new ObjectSequence[6];
        for (int i = 0; i < 6; i++)
        {
            ObjectSequence stone = Nest("Stone" + i, river, -6.25f + 2.5f * i, -2, new[] { "Vowels", "Consonants" },
                new[] { new[] { "A", "E", "I", "O", "U" }, new[] { "B", "D", "M", "P", "S" } });
            Build.Box(stone.gameObject, 1.6f, 1.6f);
            stone.gameObject.SetActive(false);
            game.StoneSequence[i] = stone;
        }

        game.selector = Selector();

        GameObject podium = Build.Obj("Podium");
        Ranks(podium.transform);
        podium.SetActive(false);
        game.Podium = podium.transform;
    }

    public static void WordsGroupdDetector(Player p)
    {
        var game = Build.Obj("WordsGroupdDetector").AddComponent<global::WordsGroupdDetector>();
        Build.Set(game, "life", Build.Lives());
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");

        // The river (the selector's Main) shows once an animal is picked.
        GameObject river = Build.Obj("River");
        GameObject panel = Build.Obj("Selector");
        game.animal = panel.AddComponent<AnimalSelector>();
        game.animal.Buttons = Buttons(panel.transform, 0).Select(b => b.transform).ToArray();
        game.animal.Main = river.transform;

        // The sign over the river names the asked group.
        GameObject sign = Build.Pic("Sign", null, 0, 4.4f);
        game.WordGroups = Build.Seq("Group", sign.transform, Groups.Length, i => Groups[i], 0, 4.4f);
        sign.SetActive(false);

        // Four rows of two logs (i, i + 1), each log holding every group's four words.
        game.LogsWordsSequence = new ObjectSequence[8];
        for (int i = 0; i < 8; i++)
        {
            ObjectSequence log = Nest("Log" + i, river.transform, i % 2 == 0 ? -2.5f : 2.5f, -2.5f + 2 * (i / 2), Groups,
                Words.Select(w => w.Take(4).ToArray()).ToArray());
            log.gameObject.AddComponent<PolygonCollider2D>().points = new[]
            {
                new Vector2(-1.2f, -0.45f), new Vector2(1.2f, -0.45f), new Vector2(1.2f, 0.45f), new Vector2(-1.2f, 0.45f)
            };
            game.LogsWordsSequence[i] = log;
        }

        // The character below the river; its children are the competitors, with their statistics.
        GameObject hero = Build.Obj("Hero", river.transform, 0, -4.5f);
        Build.Box(hero).isTrigger = true;
        foreach (string name in Heroes)
        {
            Build.Pic(name.ToLower(), hero.transform, 0, -4.5f).AddComponent<PodiumStatistics>();
        }
        game.Character = hero.transform;
        game.Competitors = hero.AddComponent<ObjectSequence>();

        // Each animal's captain holds up a sign of the asked group.
        GameObject captains = Build.Obj("Captains", river.transform, 7, -4);
        foreach (string name in Heroes)
        {
            Build.Seq(name + "Captain", captains.transform, Groups.Length, i => Groups[i], 7, -4);
        }
        game.Captains = captains.AddComponent<ObjectSequence>();

        // A hedgehog rolls along the water between each two rows.
        game.Hedgehogs = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject hedgehog = Build.Pic("Hedgehog" + i, river.transform, 0, -1.5f + 2 * i);
            hedgehog.AddComponent<CircleCollider2D>();
            Build.Body(hedgehog, RigidbodyType2D.Kinematic);
            hedgehog.AddComponent<HedgehogSpawner>();
            game.Hedgehogs[i] = hedgehog.transform;
        }
        river.SetActive(false);

        GameObject podium = Build.Obj("Podium");
        Ranks(podium.transform);
        podium.SetActive(false);
        game.Podium = podium.transform;
    }

    /// <summary>An ObjectSequence of ObjectSequences: one child a group, named by names, holding a picture an item.</summary>
    static ObjectSequence Nest(string name, Transform parent, float x, float y, string[] names, string[][] items)
    {
        GameObject go = Build.Obj(name, parent, x, y);
        for (int g = 0; g < names.Length; g++)
        {
            string[] group = items[g];
            Build.Seq(names[g], go.transform, group.Length, i => group[i], x, y);
        }
        return go.AddComponent<ObjectSequence>();
    }

    /// <summary>The character buttons of a selection panel: a picture with a collider and a child picture (the face).</summary>
    static GameObject[] Buttons(Transform panel, float y)
    {
        return Heroes.Select((hero, i) =>
        {
            GameObject button = Build.Pic(hero, panel, panel.position.x - 4 + 4 * i, y);
            Build.Box(button, 2, 2);
            Build.Pic("Face", button.transform, panel.position.x - 4 + 4 * i, y);
            return button;
        }).ToArray();
    }

    /// <summary>The panel a character is picked on before each turn: its overlay and buttons.</summary>
    static CharacterSelectorContent Selector()
    {
        GameObject panel = Build.Obj("Selector");
        var selector = panel.AddComponent<CharacterSelectorContent>();
        selector.overlay = Build.Pic("Overlay", panel.transform).GetComponent<SpriteRenderer>();
        selector.buttons = Buttons(panel.transform, 0);
        return selector;
    }

    /// <summary>Three podium places, each a sequence showing one of the characters.</summary>
    static ObjectSequence[] Ranks(Transform parent)
    {
        string[] places = { "First", "Second", "Third" };
        return places.Select((place, i) => Build.Seq(place, parent, Heroes.Length, c => Heroes[c].ToLower(), new[] { 0, -3, 3 }[i], new[] { 0, -0.5f, -1 }[i]))
            .ToArray();
    }
}
