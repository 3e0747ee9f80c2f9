/*
 * Exercises the cursor component and its renderer on a 960 × 540 canvas scaled by 2, so the canvas
 * spans the default 1920 × 1080 screen. Each test drives updates itself: it runs a host frame,
 * then passes the pointer to OnUpdate. Results are read from the cursor rect's size and from the
 * _Fill and _Alpha values of the image's material. The static keyword flag on MVCursor is reset
 * first, since a static would otherwise carry over between tests.
 */
using UnityEngine;
using UnityEngine.UI;
using WelviTor;
using Xunit;

public class CursorTests : SceneTest
{
    private const string GLOW = "GLOBAL_MOUSE_CENTERED_GLOW_ON";
    private readonly RectTransform _cursorRect;
    private readonly RawImage _image;
    private readonly RawImage _shadow;
    private readonly CursorPref _pref = MakePref("Arrow");
    private MVCursor _cursor;

    public CursorTests()
    {
        SetStatic(typeof(MVCursor), "s_hasInitialisedShaderKeywords", false);
        var canvas = new GameObject().AddComponent<Canvas>();
        var canvasRect = canvas.gameObject.AddComponent<RectTransform>();
        canvasRect.sizeDelta = new Vector2(960, 540);
        canvasRect.localScale = new Vector3(2, 2, 1);
        _image = new GameObject().AddComponent<RawImage>();
        // The shader declares the three properties the renderer writes; the start-up test shows
        // the renderer then works on its own copy of this material.
        _image.material = new Material(new Shader("Cursor", "_Fill", "_Alpha", "_GradientTex"));
        _shadow = new GameObject().AddComponent<RawImage>();

        var cursorObject = new GameObject();
        cursorObject.SetActive(false);
        _cursorRect = cursorObject.AddComponent<RectTransform>();
        _cursor = cursorObject.AddComponent<MVCursor>();
        var cursorRenderer = cursorObject.GetComponent<CursorRenderer>();
        Host.SetField(_cursor, "_canvas", canvas);
        Host.SetField(_cursor, "_mouseRect", _cursorRect);
        Host.SetField(_cursor, "_cursorRenderer", cursorRenderer);
        Host.SetField(cursorRenderer, "_cursorPref", _pref);
        Host.SetField(cursorRenderer, "_cursorImage", _image);
        Host.SetField(cursorRenderer, "_dropShadowImage", _shadow);
        Host.SetField(cursorRenderer, "_mouseRect", _cursorRect);
    }

    private static CursorPref MakePref(string name)
    {
        var pref = ScriptableObject.CreateInstance<CursorPref>();
        pref.cursorImage = new Texture2D(1, 1) { name = name };
        pref.dropShadowImage = new Texture2D(1, 1);
        pref.sdfImage = new Texture2D(1, 1);
        pref.cursorColourEnabled = new Color(1, 0, 0);
        pref.clickedSizeInputDisabled = 40;
        return pref;
    }

    /// <summary>
    /// A frame of a whole second lets every eased value reach its target.
    /// </summary>
    private void Frame(Vector2 pointer, float deltaTime = 1)
    {
        Host.RunFrame(deltaTime);
        _cursor.OnUpdate(pointer);
    }

    private (float size, float fill, float alpha) Shown()
    {
        // Rounding the fill to five places lets an eased value compare equal to the float literal
        // 0.1f in the assertions.
        return (_cursorRect.sizeDelta.x, (float)System.Math.Round(_image.material.GetFloat("_Fill"), 5), _image.material.GetFloat("_Alpha"));
    }

    [Fact]
    public void StartInLandscapeTakesOverTheSystemCursor()
    {
        var shared = _image.material;
        _cursor.gameObject.SetActive(true);
        Frame(Vector2.one);

        Assert.Same(_cursor, Service<MVCursor>.Instance);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Assert.True(Shader.IsKeywordEnabled(GLOW));
        Assert.True(_image.enabled && _shadow.enabled);
        Assert.Equal(_pref.cursorColourEnabled, _image.color);
        Assert.Same(_pref.cursorImage, _image.texture);
        Assert.Same(_pref.sdfImage, _image.material.GetTexture("_GradientTex"));
        // The original shared material is still without the gradient, so the SDF texture went onto
        // a copy.
        Assert.Null(shared.GetTexture("_GradientTex"));
        Assert.Equal((_pref.maxSize, 0.1f, 1f), Shown());
    }

    [Fact]
    public void StartInPortraitSwitchesTheRendererOff()
    {
        // The glow keyword is switched on first, so the test can see the portrait start-up turn it
        // off; the images are disabled even with the renderer reference removed.
        Shader.EnableKeyword(GLOW);
        Host.SetScreen(1080, 1920);
        Host.SetField(_cursor, "_cursorRenderer", null);
        _cursor.gameObject.SetActive(true);

        Assert.False(_image.enabled || _shadow.enabled);
        Assert.False(_cursor.gameObject.activeSelf);
        Assert.False(Shader.IsKeywordEnabled(GLOW));
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void CursorFollowsThePointerOnTheCanvas()
    {
        _cursor.gameObject.SetActive(true);
        // One sixtieth of a second takes fill and size a quarter of the way from zero to their
        // targets. The screen-pixel pointer (800, 300), divided by the canvas scale of 2, gives
        // (400, 150).
        Frame(new Vector2(800, 300), 1f / 60);

        Assert.Equal(new Vector2(400, 150), _cursorRect.anchoredPosition);
        Assert.Equal(_pref.minFill * 0.25f, _image.material.GetFloat("_Fill"), 5);
        Assert.Equal(_pref.maxSize * 0.25f, _cursorRect.sizeDelta.x, 5);
        var glow = Shader.GetGlobalVector("_mousePosition");
        // The glow vector keeps the pointer in screen pixels and scales with the 1080-pixel screen
        // height: z = 0.025 × 1080 = 27 and w = 1 / (0.1 × 1080) = 1 / 108.
        Assert.Equal((800f, 300f, 0.025f * 1080), (glow.x, glow.y, glow.z));
        Assert.Equal(1 / (0.1f * 1080), glow.w, 5);

        Frame(new Vector2(2500, -40));
        // (2500, -40) halves to (1250, -20) and is then clamped to the 960 × 540 canvas.
        Assert.Equal(new Vector2(960, 0), _cursorRect.anchoredPosition);
    }

    [Fact]
    public void ClicksFollowTheInputFlags()
    {
        _cursor.gameObject.SetActive(true);
        _cursor.ShowClickedCursor();
        Frame(Vector2.one);
        Assert.Equal((_pref.clickedSize, 1f, 1f), Shown());

        _cursor.DisableGameCursor();
        _cursor.ShowClickedCursor();
        Frame(Vector2.one);
        // With game input disabled, a click gives the smaller disabled size (40 in MakePref), a
        // fill of 0.1 and half alpha.
        Assert.Equal((_pref.clickedSizeInputDisabled, 0.1f, 0.5f), Shown());

        _cursor.SetIsOverUI(true);
        _cursor.ShowClickedCursor();
        Frame(Vector2.one);
        // Being over UI restores the full clicked look even though game input stays disabled;
        // disabling the UI cursor as well brings the disabled look back.
        Assert.Equal((_pref.clickedSize, 1f, 1f), Shown());

        _cursor.DisableUICursor();
        _cursor.ShowClickedCursor();
        Frame(Vector2.one);
        Assert.Equal((_pref.clickedSizeInputDisabled, 0.1f, 0.5f), Shown());

        _cursor.ShowDefaultCursor();
        Frame(Vector2.one);
        // The default cursor returns to full size but keeps half alpha while input stays disabled.
        Assert.Equal((_pref.maxSize, 0.1f, 0.5f), Shown());
    }

    [Fact]
    public void HiddenCursorEasesToNothingAndBack()
    {
        _cursor.gameObject.SetActive(true);
        _cursor.HideCursor();
        Frame(Vector2.one);
        // Hiding eases size and fill to zero within the one-second frame and deactivates the
        // object; OnUpdate is still called directly, and ShowCursor then reactivates it.
        Assert.False(_cursor.gameObject.activeSelf);
        Assert.Equal((0f, 0f), (_cursorRect.sizeDelta.x, _image.material.GetFloat("_Fill")));

        _cursor.ShowCursor();
        Frame(Vector2.one);
        Assert.True(_cursor.gameObject.activeSelf);
        Assert.Equal((_pref.maxSize, 0.1f, 1f), Shown());
    }

    [Fact]
    public void SwapReinitialisesWithTheChosenPrefOnly()
    {
        _cursor.gameObject.SetActive(true);
        var swap = new GameObject().AddComponent<SwapCursor>();
        var hand = MakePref("Hand");
        hand.maxSize = 80;
        swap._cursors = new[] { hand, null };

        // Index 1 is a null entry, 2 is past the end and -1 is negative; none of them changes the
        // shown texture.
        swap.Swap(1);
        swap.Swap(2);
        swap.Swap(-1);
        Assert.Same(_pref.cursorImage, _image.texture);

        swap.Swap(0);
        Frame(Vector2.one);
        Assert.Same(hand.cursorImage, _image.texture);
        // The size reaches the hand's maxSize of 80 only after a frame has eased it there.
        Assert.Equal(80, _cursorRect.sizeDelta.x);
    }
}
