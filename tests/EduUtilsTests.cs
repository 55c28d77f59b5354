using System.Collections.Generic;
using System.Linq;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;
using Xunit;

/// <summary>
/// The library rules the games rest on.
/// </summary>
public class EduUtilsTests
{
    static int[] Draw(Randomizer r, int n, bool repeat = false) =>
        Enumerable.Range(0, n).Select(_ => r.getRandom(repeat)).ToArray();

    [Fact]
    public void Randomizer_bounds_are_inclusive_and_a_collection_gives_its_indices()
    {
        Engine.Reset();
        Assert.Equal(new[] { 5, 6, 7 }, Draw(new Randomizer(5, 7), 3).OrderBy(v => v));
        Assert.Equal(new[] { 0, 1, 2, 3 }, Draw(new Randomizer(new[] { "a", "b", "c", "d" }), 4).OrderBy(v => v));
        Assert.All(Draw(new Randomizer(0, 1, true), 50), v => Assert.InRange(v, 0, 1));
    }

    [Fact]
    public void Randomizer_gives_each_value_once_per_cycle_and_recycles_at_the_next_draw()
    {
        Engine.Reset();
        var r = new Randomizer(0, 3);
        int[] first = Draw(r, 4);
        Assert.Equal(4, first.Distinct().Count());
        Assert.Equal(first[3], r.randomRule.getLastBlock());
        Assert.False(r.randomRule.hasNumbersLeft());
        Assert.Equal(4, Draw(r, 4).Distinct().Count());
        Assert.Equal(new[] { 0, 0, 0 }, Draw(new Randomizer(0, 0), 3, true));
    }

    [Fact]
    public void Randomizer_blocks_survive_cycles()
    {
        Engine.Reset();
        var r = new Randomizer(0, 2);
        r.randomRule.addBlock(1);
        Assert.Equal(2, r.randomRule.getNumbersLeft());
        Assert.DoesNotContain(1, Draw(r, 10));
        Assert.DoesNotContain(1, Draw(r, 10, true));
    }

    [Fact]
    public void Randomizer_exhausts_then_reset_or_semi_random_go_on()
    {
        Engine.Reset();
        var r = new Randomizer(0, 1);
        Draw(r, 2);
        Assert.Equal(0, r.randomRule.getNumbersLeft());
        r.randomRule.Reset();
        Assert.True(r.randomRule.hasNumbersLeft());
        var semi = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(new int[3]);
        int[] run = Draw(semi, 30);
        Assert.All(run.Zip(run.Skip(1), (a, b) => a != b), Assert.True);
        Assert.True(semi.randomRule.hasNumbersLeft());
    }

    static ObjectSequence Sequence(int count)
    {
        var seq = new GameObject("seq").AddComponent<ObjectSequence>();
        for (int i = 0; i < count; i++)
        {
            new GameObject("child" + i).transform.SetParent(seq.transform);
        }
        return seq;
    }

    [Fact]
    public void ObjectSequence_shows_only_the_current_child_and_none_out_of_range()
    {
        Engine.Reset();
        ObjectSequence seq = Sequence(3);
        seq.setCurrentChildIndex(2);
        Assert.Equal(new[] { false, false, true }, seq.children.Select(c => c.activeSelf));
        Assert.Equal("child2", seq.CurrentChild.name);
        seq.setCurrentChildIndex(-1);
        Assert.All(seq.children, c => Assert.False(c.activeSelf));
        Assert.Null(seq.CurrentChild);
    }

    [Fact]
    public void LifeHUD_counts_down_hiding_an_icon_each_time()
    {
        Engine.Reset();
        var hud = new GameObject("hud").AddComponent<LifeHUD>();
        for (int i = 0; i < 3; i++)
        {
            new GameObject("life" + i).transform.SetParent(hud.transform);
        }
        Assert.Equal(new[] { 2, 1, 0, 0 }, Enumerable.Range(0, 4).Select(_ => hud.decreaseLifes()));
        Assert.All(hud.GetComponentsInChildren<Transform>(true).Skip(1), t => Assert.False(t.gameObject.activeSelf));
    }

    [Fact]
    public void FadeScreen_raises_in_transition_then_visible_once_then_invisible_once()
    {
        Engine.Reset();
        var states = new List<FadeState>();
        FadeScreen fade = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        fade.FadeEvent += (target, state) => states.Add(state);
        Engine.Run(0.5f);
        Assert.Empty(states);
        fade.FadeInOut(0.7f, 0.5f);
        Assert.Equal(FadeState.IN_TRANSITION, fade.CurrentState);
        Engine.Run(0.6f);
        Assert.DoesNotContain(FadeState.VISIBLE, states);
        Engine.Run(1f);
        Assert.Equal(new[] { FadeState.IN_TRANSITION, FadeState.VISIBLE, FadeState.IN_TRANSITION, FadeState.INVISIBLE }, states.ToArray());
        Assert.Equal(FadeState.INVISIBLE, fade.CurrentState);
    }

    static GameObject Button(string name, float x, List<(string, MouseEventType)> log)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<MouseEventSystem>().MouseEvent += (target, type) => log.Add((target.name, type));
        return go;
    }

    static void Mouse(float x, bool held)
    {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, 0, 0)));
        Input.SetMouseButton(0, held);
        Engine.Frame();
    }

    [Fact]
    public void Mouse_events_reach_only_enabled_colliders_and_click_needs_press_and_release_on_one_object()
    {
        Engine.Reset();
        var log = new List<(string, MouseEventType)>();
        Button("a", -3, log);
        GameObject b = Button("b", 3, log);
        b.GetComponent<BoxCollider2D>().enabled = false;
        Engine.Frame();
        Mouse(3, true);
        Mouse(3, false);
        Assert.Empty(log);
        Mouse(-3, true);
        Mouse(-3, true);
        Mouse(-3, false);
        Assert.Equal(new[] { ("a", MouseEventType.DOWN), ("a", MouseEventType.PRESSED), ("a", MouseEventType.UP), ("a", MouseEventType.CLICK) }, log);
        log.Clear();
        b.GetComponent<BoxCollider2D>().enabled = true;
        Mouse(-3, true);
        Mouse(3, false);
        Assert.Equal(new[] { ("a", MouseEventType.DOWN), ("a", MouseEventType.UP) }, log);
    }
}
