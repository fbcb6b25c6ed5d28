/*
 * Builds small effect objects, runs the engine for set times or frame counts and reads back their
 * visible state. The state read back includes alphas, scales, sizes, rotation, lit bars,
 * materials, colours, the cursor and positions. The effects share one clock, so the first test's
 * half-second checks rely on all of them starting together. The last test also checks that
 * Efir.Broadcast combines listener replies and that MessagesView follows them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Screen effects: each one's visible result after some frames of the engine stand-in.</summary>
public class ScreenEffectsTests : EngineTest
{
    /// <summary>
    /// alpha sets only the colour's alpha; 0 gives the invisible image the hidden ScaleGrow case
    /// needs.
    /// </summary>
    static Image Img(string name, GameObject parent = null, float alpha = 1f)
    {
        Image img = Make(name, parent).AddComponent<Image>();
        img.color = new Color(1, 1, 1, alpha);
        return img;
    }

    /// <summary>
    /// Counts the leading active bars and asserts every later one is off, so a lit set with a gap
    /// fails.
    /// </summary>
    static int ActiveBars(List<GameObject> bars)
    {
        int n = bars.TakeWhile(b => b.activeSelf).Count();
        Assert.All(bars.Skip(n), b => Assert.False(b.activeSelf));   // the lit bars form a column from the bottom
        return n;
    }

    [Fact]
    public void Animated_effects_change_the_picture_frame_by_frame()
    {
        // Created inactive and switched on only after its ten bars are in the list, so the bars
        // exist when it becomes active.
        GameObject eq = Make("Equalizer", null, false);
        SliderWithSquersUI squares = eq.AddComponent<SliderWithSquersUI>();
        for (int i = 0; i < 10; i++) squares.Bars.Add(Make("Bar" + i, eq));
        eq.SetActive(true);
        RectTransform grow = Make("Column").AddComponent<RectTransform>();
        grow.sizeDelta = new Vector2(10, 100);
        grow.gameObject.AddComponent<RandomSize>();
        Image fading = Img("Fading");
        fading.gameObject.AddComponent<FadeInOut>();
        Image scaling = Img("Scaling");
        scaling.gameObject.AddComponent<ScaleGrow>();
        Image hidden = Img("Hidden", null, 0f);
        hidden.gameObject.AddComponent<ScaleGrow>();
        Rotation spin = Make<Rotation>("Spinner");
        // With direction (0,0,2) and speed 90 the spinner is expected at about 90 degrees after
        // one second, so the direction's length does not scale the speed.
        spin.RotationDirection = new Vector3(0, 0, 2);
        spin.RotationSpeed = 90;
        Image arrow = Img("Arrow");
        Image arrowTip = Img("Tip", arrow.gameObject);
        arrow.gameObject.AddComponent<ArrowAlphaAnimate>();

        // Right after activation five to seven of the ten bars are lit; the set gathers every
        // height seen later.
        var heights = new HashSet<int> { ActiveBars(squares.Bars) };
        Assert.InRange(heights.Single(), 5, 7);
        // Half a second in, the fade and both arrow images are near half alpha, the child tip
        // matching its parent.
        EngineHost.Run(0.5f);
        Assert.InRange(fading.color.a, 0.45f, 0.6f);
        Assert.InRange(arrow.color.a, 0.45f, 0.55f);
        Assert.InRange(arrowTip.color.a, 0.45f, 0.55f);
        EngineHost.Run(0.5f);
        Assert.InRange(grow.sizeDelta.y, 104.5f, 105.5f);                // 5 units a second
        Assert.InRange(scaling.transform.localScale.x, 1.09f, 1.11f);    // 0.1 a second
        Assert.Equal(Vector3.one, hidden.transform.localScale);          // not while invisible
        Assert.InRange(spin.transform.localEulerAngles.z, 88f, 92f);     // 90 degrees a second
        Assert.InRange(arrowTip.color.a, 0.95f, 1f);                     // and back: ping-pong
        // lowest keeps the smallest fade alpha over 300 more frames; ending above it shows the
        // fade turned back up.
        float lowest = 1f;
        for (int f = 0; f < 300; f++)
        {
            EngineHost.Step();
            lowest = Mathf.Min(lowest, fading.color.a);
            heights.Add(ActiveBars(squares.Bars));
        }
        Assert.True(lowest <= 0.05f && fading.color.a > lowest);         // down to the low limit and up again
        // The bar height must change at least once and stay between three and nine of ten.
        Assert.True(heights.Count > 1 && heights.Min() >= 3 && heights.Max() <= 9);
        Assert.InRange(grow.sizeDelta.y, 100f, 130f);                   // grows to +30, then shrinks
    }

    [Fact]
    public void Highlights_switch_on_and_off()
    {
        Image grid = Img("Grid");
        HighLightGrid hg = grid.gameObject.AddComponent<HighLightGrid>();
        // Shaders are found by name and set on the components before the grids are switched on.
        hg.Shade = Shader.Find("UI/Grid");
        Image curve = Img("Curve");
        HighLightGridCurve hc = curve.gameObject.AddComponent<HighLightGridCurve>();
        hc.Shade = Shader.Find("UI/GridCurve");
        Image obj = Img("Object");
        Image light = Img("Light", obj.gameObject);
        light.enabled = false;
        ObjectHighlighter oh = obj.gameObject.AddComponent<ObjectHighlighter>();
        oh.lights.Add(light);
        Image item = Img("Item");
        Image glow = Img("Glow", item.gameObject);
        glow.color = Color.red;
        glow.gameObject.SetActive(false);
        Highlighter hl = item.gameObject.AddComponent<Highlighter>();
        hl.SpritesToHighlight.Add(glow);
        EngineHost.Step();

        // Both grids switch in one Step: each Image gets a material with its component's shader
        // and density, 100 for the grid and 20 for the curve, and switching off restores the
        // default material.
        hg.GridEnable = hc.GridEnable = true;
        EngineHost.Step();
        Assert.Same(hg.Shade, grid.material.shader);
        Assert.Equal(100f, grid.material.GetFloat("_Density"));
        Assert.Same(hc.Shade, curve.material.shader);
        Assert.Equal(20f, curve.material.GetFloat("_C1density"));
        hg.GridEnable = hc.GridEnable = false;
        EngineHost.Step();
        Assert.Same(grid.defaultMaterial, grid.material);
        Assert.Same(curve.defaultMaterial, curve.material);

        // ExecuteEvents sends the pointer event straight to the object, with no raycast.
        ExecuteEvents.Execute(obj.gameObject, Pointer(), ExecuteEvents.pointerEnterHandler);
        Assert.Equal(new Color(0.5f, 0.75f, 1f, 1f), obj.color);        // the grey default becomes the house colour
        Assert.True(light.enabled);
        // Leaving restores white and turns the child light off again.
        ExecuteEvents.Execute(obj.gameObject, Pointer(), ExecuteEvents.pointerExitHandler);
        Assert.Equal(Color.white, obj.color);
        Assert.False(light.enabled);

        // SetHighlight(true) greys the item and shows its glow in grey; false restores white,
        // hides the glow and gives it back its own red.
        hl.SetHighlight(true);
        Assert.Equal(Color.grey, item.color);
        Assert.True(glow.gameObject.activeSelf && glow.color == Color.grey);
        hl.SetHighlight(false);
        Assert.Equal(Color.white, item.color);
        Assert.False(glow.gameObject.activeSelf);
        Assert.Equal(Color.red, glow.color);
    }

    /// <summary>
    /// Replies false only to PanelOpened, so a broadcast of that message returns false while this
    /// listener is registered.
    /// </summary>
    bool OtherListener(string kind, object o) { return kind != Efir.Messages.PanelOpened; }

    [Fact]
    public void Switchers_cursor_strip_and_efir_messages()
    {
        // OffOnStart turns its object off as soon as it is added.
        Assert.False(Make("Hint").AddComponent<OffOnStart>().gameObject.activeSelf);

        SpriteSwitcher sw = Make<SpriteSwitcher>("Capsule");
        sw.image = sw.gameObject.AddComponent<Image>();
        sw.sprites = new[] { new Sprite(), new Sprite() };
        sw.SetSprite(1);
        Assert.Same(sw.sprites[1], sw.image.sprite);

        SetCursor cursor = Make<SetCursor>("Cursor");
        cursor.cursorTexture = new Texture2D(32, 32);
        cursor.cursorHelp = new Texture2D(32, 32);
        // No cursor is set before about nine seconds; by 9.1 the normal texture is current,
        // SetHelpCursor swaps it, and deactivating clears it and ccEnabled.
        EngineHost.Run(8.9f);
        Assert.Null(Cursor.current);
        EngineHost.Run(0.2f);
        Assert.Same(cursor.cursorTexture, Cursor.current);
        cursor.SetHelpCursor();
        Assert.Same(cursor.cursorHelp, Cursor.current);
        cursor.gameObject.SetActive(false);
        Assert.Null(Cursor.current);
        Assert.False(cursor.ccEnabled);

        StripController strip = Make<StripController>("Strip");
        strip.StartPos = Make("Top").transform;
        strip.StartPos.position = new Vector3(0, 10, 0);
        strip.EndPos = Make("Bottom").transform;
        strip.EndPos.position = new Vector3(0, 5, 0);
        EngineHost.Step();
        // Move starts the strip between the top mark at y 10 and the bottom mark at y 5, one Step
        // after setup.
        strip.Move();
        var ys = new List<float>();
        for (int f = 0; f < 1200; f++) { EngineHost.Step(); ys.Add(strip.transform.position.y); }
        // A peak is a sample above the one before and not below the one after; the range leaves
        // out the first and last samples.
        int peaks = Enumerable.Range(1, ys.Count - 2).Count(i => ys[i] > ys[i - 1] && ys[i] >= ys[i + 1]);
        Assert.Equal(9, peaks);                                          // ten runs down and up, one after another
        Assert.InRange(ys.Min(), 4.95f, 5.0f);                          // turns at the bottom mark
        Assert.True(ys.Max() >= 10f && ys.Last() == ys[ys.Count - 100]); // reaches the top, then rests at the bottom
        // A second Move is caught half a second in, while the strip is in its upper sector, and it
        // then stays put.
        strip.Move();
        EngineHost.Run(0.5f);
        Assert.True(strip.InUpSector());                                 // caught: it stops
        float caught = strip.transform.position.y;
        EngineHost.Run(0.5f);
        Assert.Equal(caught, strip.transform.position.y);

        MessagesView messages = Make<MessagesView>("Messages");
        messages.messagePanel = Make("Panel", messages.gameObject);
        messages.text = Make<Text>("Text", messages.messagePanel);
        // The same listener is added twice; with it PanelOpened broadcasts false and hides the
        // panel that MessagesView showed for HandsToInvenory.
        Efir.AddListener(OtherListener);
        Efir.AddListener(OtherListener);
        Assert.True(Efir.Broadcast(Efir.Messages.HandsToInvenory, null));
        Assert.True(messages.messagePanel.activeSelf);
        Assert.False(Efir.Broadcast(Efir.Messages.PanelOpened, null));   // every listener is asked
        Assert.False(messages.messagePanel.activeSelf);
        // A single RemoveListener is expected to drop both registrations, since one remaining copy
        // would still make PanelOpened return false.
        Efir.RemoveListener(OtherListener);
        Assert.True(Efir.Broadcast(Efir.Messages.PanelOpened, null));
    }
}
