using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Characters;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// The builders of five games that move by the stand-in's plain physics (gravity, velocity, contacts, and a dynamic
/// body pushed out of solid colliders with no bounce and no friction), so each level is laid out for the bodies to
/// meet what the game needs them to meet.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The parrot falls from the top left onto a board that bounces it; the fan blows it right into the long chain,
    /// which carries it over the spikes and the finish; the button lowers the shelf until its bomb meets the spikes;
    /// a swipe across the chain drops the parrot.
    /// </summary>
    public static void HappyParrotMainScript(Player p)
    {
        var main = Build.Obj("SCRIPT").AddComponent<global::HappyParrotMainScript>();
        foreach (string clip in new[] { "bomb", "board", "star", "bad", "click" })
        {
            Build.Set(main, clip + "FX", Build.Clip(clip));
        }
        Build.Set(main, "lifeHUD", Build.Lives(3));
        main.ReloadButton = Build.Solid("Reload", null, 8.3f, 4.4f, 0.8f, 0.8f).transform;
        main.explodeFX = Build.Fx("Explosion");

        // Kinematic and hidden until the game shows it and makes it dynamic; the chain lets only "papagal" go free.
        GameObject bird = Build.Pic("papagal", null, -6.5f, 4.2f);
        bird.tag = "parrot";
        bird.AddComponent<CircleCollider2D>().radius = 0.35f;
        Build.Body(bird, RigidbodyType2D.Kinematic);
        main.parrot = bird.AddComponent<ParrotEventController>();
        main.parrot.main = main;
        main.parrot.starsFX = Build.Fx("Stars");
        main.parrot.thrustForce = 6;
        bird.SetActive(false);

        Transform level = Build.Obj("Level").transform;
        main.OriginalLevel = level;
        foreach (var (name, x, y) in new[] { ("StarA", -6.5f, 2.5f), ("StarB", 4f, -3f) })
        {
            Build.Solid("Shine", Build.Obj(name, level, x, y).transform, x, y, 0.5f, 0.5f, "star", true);
        }
        Build.Solid("Checkpoint", level, -6.5f, 3.3f, 1, 0.2f, "reset", true);
        GameObject board = Build.Solid("Board", level, -6.5f, -4, 2, 0.3f, "board");
        Build.Pic("Spring", board.transform, -6.5f, -4.2f);
        Build.Solid("Spikes", level, 4, -2, 3, 0.5f, "obstacle");
        Build.Solid("Finish", level, 4, -4.3f, 2, 0.5f, "Finish", true);

        GameObject fan = Build.Solid("Fan", level, -8.3f, -1, 0.8f, 0.8f);
        var blades = Build.Pic("Blades", fan.transform, -8.3f, -1).AddComponent<DOTweenAnimation>();
        blades.autoPlay = false;
        blades.endValue = new Vector3(0, 0, -90);
        blades.duration = 0.2f;
        blades.easeType = Ease.Linear;
        blades.loops = -1;
        GameObject wind = Build.Obj("Wind", level, -5.5f, 0.5f);
        BoxCollider2D area = Build.Box(wind, 4, 9);
        area.isTrigger = true;
        area.usedByEffector = true;
        wind.AddComponent<AreaEffector2D>().forceMagnitude = 10;
        wind.SetActive(false);
        fan.AddComponent<FanEventController>().Effector = wind.transform;

        var cut = Build.Obj("Cut", Build.Prefabs);
        cut.AddComponent<LineRenderer>().positionCount = 2;
        cut.AddComponent<EdgeCollider2D>();
        Build.Body(cut, RigidbodyType2D.Kinematic);
        var cutter = Build.Obj("Cutter", level).AddComponent<DragCutController>();
        Build.Set(cutter, "cut", cut);
        Build.Set(cutter, "cutDestroyTime", 0.3f);

        // The chain's trigger hangs over the whole height, so the blown parrot meets it at any height.
        GameObject chain = Build.Solid("Chain", level, -1, 0.5f, 0.4f, 9, null, true);
        Build.Pic("Rope", chain.transform, -1, 0.5f).SetActive(false);
        GameObject link = Build.Pic("Link", chain.transform, -1, 0.5f);
        link.SetActive(false);
        GameObject hook = Build.Obj("Hook", chain.transform, -1, 0.5f);
        Build.Body(hook, RigidbodyType2D.Kinematic);
        var links = chain.AddComponent<ChainLinkActionControll>();
        links.cutMain = cutter;
        links.Parrot = bird.transform;
        links.Link = link.transform;
        links.lastChain = hook.transform;
        links.ChainMovetToX = 4;
        links.moveDuration = 2;
        links.canMove = true;

        // The bomb rides the shelf down onto the spikes, beside the chain's path.
        GameObject shelf = Build.Pic("Shelf", level, 5.2f, 3.8f);
        GameObject bomb = Build.Pic("Bomb", shelf.transform, 5.2f, 3.3f);
        bomb.AddComponent<CircleCollider2D>().radius = 0.3f;
        Build.Body(bomb, RigidbodyType2D.Kinematic);
        bomb.AddComponent<BombActionDestroyer>();
        ObjectSequence button = Build.Seq("Button", level, 2, k => k == 0 ? "Off" : "On", 8, -4);
        Build.Box(button.gameObject, 1, 0.6f);
        var press = button.gameObject.AddComponent<ButtonsActionController>();
        press.main = main;
        press.hasDoors = false;
        press.platform = shelf.transform;
        press.platformMoveToIndex = -1.2f;
        press.moveDuration = 1.5f;
        level.gameObject.SetActive(false);
    }

    /// <summary>
    /// The lion hits the hedgehog from (-7.41, -4.39), where it stands on the ground, with the velocity the mouse gives,
    /// under the gravity its trajectory dots assume. No shot climbs above y 0: level 0's gate is reached directly; level
    /// 1's hangs higher, over its rock, and only the trampoline's bounce reaches it.
    /// </summary>
    public static void HedgehodManager(Player p)
    {
        Physics2D.gravity = new Vector2(0, -10);
        // Made first, so its Start adds the reload button's mouse events before the lion's Start looks them up.
        var game = Build.Obj("SCRIPT").AddComponent<global::HedgehodManager>();
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.life = Build.Lives(3);
        game.toAsk = 2;
        game.reloadButton = Build.Solid("Reload", null, 8.3f, 4.4f, 0.8f, 0.8f);
        Build.Solid("Ground", null, 0, -5.2f, 20, 0.92f);
        Transform levels = Build.Obj("Levels").transform;
        float[][] layouts = { new[] { 4.5f, -1.8f, 0, 0, 8, 3 }, new[] { -4.5f, 0.8f, -4.5f, -1, 3, -2 } };
        for (int i = 0; i < layouts.Length; i++)
        {
            float[] l = layouts[i];
            Transform level = Build.Obj("Level" + i, levels).transform;
            Build.Solid("Gate", level, l[0], l[1], 1, 1.5f, "poarta", true);
            Build.Solid("Rock", level, l[2], l[3], 1, 1, "obstacle", true);
            Build.Solid("Trampoline", level, l[4], l[5], 1.4f, 0.4f, "trambulina", true);
        }
        game.levels = levels.gameObject.AddComponent<ObjectSequence>();

        GameObject hedgehog = Build.Pic("Hedgehog", null, -7.41f, -4.39f);
        hedgehog.AddComponent<CircleCollider2D>().radius = 0.35f;
        Build.Body(hedgehog, RigidbodyType2D.Dynamic);
        game.projectile = hedgehog.AddComponent<HedgehodProjectile>();
        game.projectile.jumpPower = 8;
        GameObject lion = Build.Pic("Lion", null, -8.3f, -3.6f);
        lion.AddComponent<Animator>();
        game.lion = lion.AddComponent<HedgehogLion>();
        game.lion.projectile = game.projectile;
        game.lion.restartButton = game.reloadButton;
        var trajectory = Build.Obj("Trajectory").AddComponent<HedgehodTrajectory>();
        trajectory.lion = game.lion;
        trajectory.trajectoryDotPrefab = Build.Pic("Dot", Build.Prefabs);
        trajectory.projectileX = -7.41f;
        trajectory.projectileY = -4.39f;
        trajectory.spaceBetweenDots = 0.1f;
    }

    static readonly string[] Animals = { "rhino", "squirrel", "zebra" };

    /// <summary>
    /// Start drops the characters onto the lines drawn under them. The mud lies under the squirrel, the acorn off to its
    /// right and, in level 1 (zebra, rhino, squirrel), the zebra's mark off to the left: only lines that lead the
    /// squirrel to the acorn, the rhino into the mud and the zebra to its mark win.
    /// </summary>
    public static void SquirrelPuzzleManager(Player p)
    {
        var game = Build.Obj("SCRIPT").AddComponent<global::SquirrelPuzzleManager>();
        game.life = Build.Lives(3);
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.toAsk = 2;
        game.buttonStart = Build.Solid("Start", null, 6.5f, -4.4f, 1.2f, 0.6f);
        game.buttonRestart = Build.Solid("Restart", null, 8.2f, -4.4f, 1.2f, 0.6f);
        game.lineManager = Build.Obj("Lines");
        var draw = game.lineManager.AddComponent<DrawLine>();
        draw.lineRendererPrefab = Build.Obj("Line", Build.Prefabs).AddComponent<LineRenderer>();
        draw.linesRendererList = new List<GameObject>();
        game.lineManager.AddComponent<LineCollider>().lineColliderPrefab = Build.Obj("Edge", Build.Prefabs);

        var splash = Build.Obj("Splash", Build.Prefabs).AddComponent<Animator>();
        Transform levels = Build.Obj("Levels").transform;
        int[][] kinds = { new[] { 0, -1, 1 }, new[] { 2, 0, 1 } };
        for (int i = 0; i < kinds.Length; i++)
        {
            Transform level = Build.Obj("Level" + i, levels).transform;
            var puzzle = level.gameObject.AddComponent<SquirrelPuzzleLevel>();
            puzzle.mudSplash = splash;
            var slots = new List<ObjectSequence>();
            for (int s = 0; s < 3; s++)
            {
                float x = 3 * s - 3;
                if (kinds[i][s] < 0)
                {
                    continue;
                }
                ObjectSequence slot = Build.Seq("Slot" + s, level, 3, k => Animals[k], x, 2.5f);
                foreach (GameObject animal in slot.children)
                {
                    animal.tag = animal.name;
                    Build.Box(animal, 0.8f, 0.8f);
                    Build.Body(animal, RigidbodyType2D.Kinematic);
                }
                Build.Set(slot, "currentIndex", kinds[i][s]);
                slots.Add(slot);
                if (kinds[i][s] == 2)
                {
                    Build.Solid("Mark", level, -7, -1, 1.2f, 0.3f).AddComponent<Zebra>();
                }
            }
            puzzle.characters = slots.ToArray();
            GameObject acorn = Build.Pic("Acorn", level, 7, 0);
            acorn.tag = "ghinda";
            var nut = acorn.AddComponent<CircleCollider2D>();
            nut.radius = 0.3f;
            nut.isTrigger = true;
            puzzle.ghinda = acorn.transform;
            Build.Solid("Mud", level, 3, -3, 2.2f, 0.5f, "mud");
        }
        game.levels = levels.gameObject.AddComponent<ObjectSequence>();
    }

    /// <summary>
    /// The gun on the left fires at the mouse (press); five boxes stand in a column on the right, so a shot at one
    /// crosses no other. Boxes and balls float (gravity off); a knocked box slides right and its drag stops it.
    /// </summary>
    public static void PaintBallMain(Player p)
    {
        var game = Build.Obj("SCRIPT").AddComponent<global::PaintBallMain>();
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.lifeHUD = Build.Lives(3);
        game.starsFX = Build.Fx("Stars");
        game.force = 10;
        game.maxRounds = 3;
        string[] colours = { "red", "green", "blue" };

        ObjectSequence words = Build.Seq("Words", Build.Prefabs, 0);
        // The game tells a good box by the name of the group shown, "good".
        string[] good = { "please", "thanks", "sorry", "hello" }, bad = { "rude", "mean", "nasty", "liar", "greedy", "lazy" };
        Build.Seq("good", words.transform, good.Length, k => good[k]);
        Build.Seq("bad", words.transform, bad.Length, k => bad[k]);
        game.Words = words;

        Transform heroes = Build.Obj("Characters", null, -7.8f, -1.5f).transform;
        var bodies = new List<Transform>();
        for (int i = 0; i < 2; i++)
        {
            ObjectSequence body = Build.Seq("Body", Build.Obj("Hero" + i, heroes, -7.8f, -1.5f).transform, 3,
                k => new[] { "idle", "happy", "sad" }[k], -7.8f, -1.5f);
            Build.Box(body.gameObject, 1, 2).tag = "body";
            bodies.Add(body.transform);
        }
        game.Characters = heroes.gameObject.AddComponent<ObjectSequence>();
        game.Bodyes = bodies.ToArray();

        game.Boxes = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            float y = 1.8f * i - 3.6f;
            GameObject box = Build.Pic("Box" + i, null, 5, y);
            box.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-0.7f, -0.7f), new Vector2(0.7f, -0.7f), new Vector2(0.7f, 0.7f), new Vector2(-0.7f, 0.7f) };
            Build.Body(box, RigidbodyType2D.Dynamic, 0).drag = 5;
            foreach (string part in new[] { "Lid", "Front", "Shadow" })
            {
                Build.Pic(part, box.transform, 5, y);
            }
            Build.Seq("Paint", box.transform, 3, k => colours[k], 5, y);
            game.Boxes[i] = box.transform;
        }

        ObjectSequence ball = Build.Seq("Ball", Build.Prefabs, 3, k => colours[k]);
        ball.tag = "bullet";
        var round = ball.gameObject.AddComponent<CircleCollider2D>();
        round.radius = 0.2f;
        round.isTrigger = true;
        Build.Body(ball.gameObject, RigidbodyType2D.Dynamic, 0);
        ball.gameObject.AddComponent<BulletEventSystem>();
        game.gun = Build.Pic("Gun", null, -6, 0).AddComponent<GunController>();
        game.gun.origin = Build.Obj("Muzzle", game.gun.transform, -5.2f, 0).transform;
        game.gun.Bullet = ball;
        game.gun.vel = 20;
        game.gun.maxTop = 60;
        game.gun.minBottom = -60;
    }

    /// <summary>
    /// The sky slides down a unit a second for the 20 s the bar takes to fill, bringing its six objects (one of bird,
    /// cloud or food each) and the spawned birds down to the crocodile, which the arrow keys move along the bottom.
    /// </summary>
    public static void FlappyCrocodileGame(Player p)
    {
        var game = Build.Obj("SCRIPT").AddComponent<global::FlappyCrocodileGame>();
        game.goodFX = Build.Clip("good");
        game.badFX = Build.Clip("bad");
        game.lifeHUD = Build.Lives(3);
        game.starsFX = Build.Fx("Stars");
        game.bzzFx = Build.Fx("Bzz");
        game.poofFX = Build.Fx("Poof");
        game.indicatorMoveDuration = 20;

        Transform sky = Build.Obj("Sky").transform;
        var path = sky.gameObject.AddComponent<DOTweenPath>();
        path.wps.Add(new Vector3(0, -20));
        path.duration = 20;
        float[] xs = { -4, 4, -2.5f, 5.5f, -5.5f, 2.5f };
        game.SkyObjects = new ObjectSequence[xs.Length];
        for (int i = 0; i < xs.Length; i++)
        {
            game.SkyObjects[i] = Build.Seq("Thing" + i, sky, 3, k => new[] { "bird", "cloud", "food" }[k], xs[i], 3 * i + 1);
            foreach (GameObject thing in game.SkyObjects[i].children)
            {
                thing.tag = thing.name;
                Build.Box(thing, 1.2f, 1.2f);
            }
        }

        Transform bar = Build.Obj("Bar", null, 8.3f, 0).transform;
        game.barIndicator = Build.Pic("Indicator", bar, 8.3f, -4).transform;
        game.point = Build.Obj("End", bar, 8.3f, 4).transform;

        game.bird = Build.Obj("Spawner").AddComponent<BirdSpawner>();
        game.bird.Birds = Build.Seq("Bird", Build.Prefabs, 2);
        game.bird.Birds.tag = "bird";
        Build.Box(game.bird.Birds.gameObject);
        game.bird.sky = sky;
        game.bird.spawnRate = 5;

        GameObject croco = Build.Pic("Croco", null, 0, -3.5f);
        Build.Box(croco, 1.6f, 1).isTrigger = true;
        Build.Body(croco, RigidbodyType2D.Kinematic);
        var mover = croco.AddComponent<ArrowKeyMover>();
        game.croco = croco.AddComponent<CrocoController>();
        game.croco.Mover = mover;
        game.croco.CrocoHead = Build.Seq("Head", croco.transform, 5, null, 0.6f, -3.2f);
        game.croco.Body = Enumerable.Range(0, 2).Select(i => Build.Pic("Spark" + i, croco.transform, 0, -3.5f).transform).ToArray();
        game.croco.ElectrocutedBody = Build.Pic("Shocked", croco.transform, 0, -3.5f).transform;
        game.croco.Wings = new[] { Build.Pic("WingL", croco.transform, -0.5f, -3).transform, Build.Pic("WingR", croco.transform, 0.5f, -3).transform };
        game.croco.wingsAnimDuration = 0.25f;
        foreach (Transform t in game.croco.Body.Append(game.croco.ElectrocutedBody))
        {
            t.gameObject.SetActive(false);
        }
    }
}
