/*
 * Checks that LocalizationInit translates every object tagged "Localized", using its text as the
 * key. It falls back to English text for keys missing in Russian, writes an error text for unknown
 * keys, and swaps fonts and materials for Russian ones by size and style. A Translator component
 * supplies its own key, and the language comes from the inspector, from PlayerPrefs or from
 * English by default.
 */
using UnityEngine;
using Xunit;

public class LocalizationTests : Scene
{
    /// <summary>
    /// The label's text is the translation key, and its font and material names carry the size and
    /// style that the Russian font lookup keys on.
    /// </summary>
    GUIText Label(string text, string font = "Font18", string material = "plain")
    {
        var go = Make(text, null, typeof(GUIText));
        go.tag = "Localized";
        go.guiText.text = text;
        go.guiText.font = new Font { name = font };
        go.guiText.material = new Material { name = material };
        return go.guiText;
    }

    [Fact]
    public void SceneIsTranslatedFromTheInspectorLanguageWithFallbacksAndRussianFonts()
    {
        var font = new Font { name = "RuslanDisplay32_ttf" };
        var steel = new Material { name = "RuslanDisplay32_steel_mat" };
        // Russian fonts are loaded from Fonts/RuslanDisplay plus size: Font32 with steel maps to
        // the 32 font and steel material, and the default Font18 plain maps to the 18 font and
        // plain material.
        Resources.Register("Fonts/RuslanDisplay32_ttf", font);
        Resources.Register("Fonts/RuslanDisplay32_steel_mat", steel);
        Resources.Register("Fonts/RuslanDisplay18_ttf", new Font { name = "RuslanDisplay18_ttf" });
        Resources.Register("Fonts/RuslanDisplay18_mat", new Material { name = "RuslanDisplay18_mat" });
        GUIText floor = null, spear = null, missing = null, keyed = null;
        Engine.Scene(() =>
        {
            Add<LocalizationInit>(Make("init"), l => l.currentLanguage = "ru");
            floor = Label("floor_complete", "Font32", "steel");
            spear = Label("weapon_spear");
            missing = Label("no_such_key");
            keyed = Make("keyed", null, typeof(GUIText)).guiText;
            // The Translator's key replaces the object's own text as the lookup key.
            Add<Translator>(keyed.gameObject, t => t.key = "gold");
        });
        Engine.Frame();
        Assert.Equal("Этаж пройден!", floor.text);
        Assert.Same(font, floor.font);
        Assert.Same(steel, floor.material);
        // A key missing in Russian falls back to its English text, and an unknown key gets an
        // error message naming it.
        Assert.Equal("Spear", spear.text);
        Assert.Equal("ERROR: key 'no_such_key' not found.", missing.text);
        Assert.Equal("Золото: {0}", keyed.text);
        Assert.Equal("RuslanDisplay18_ttf", keyed.font.name);
    }

    [Fact]
    public void LanguageComesFromPrefsElseEnglish()
    {
        PlayerPrefs.SetString("currentLanguage", "ru");
        Engine.Scene(() => Make("init", null, typeof(LocalizationInit)));
        Engine.Frame();
        Assert.Equal("ru", Localization.currentLanguage);
        // With the preference cleared, the language defaults to English, and translations keep
        // their format placeholders.
        PlayerPrefs.DeleteAll();
        Engine.Scene(() => Make("init", null, typeof(LocalizationInit)));
        Engine.Frame();
        Assert.Equal("en", Localization.currentLanguage);
        Assert.Equal("Slayer 1", string.Format(Localization.Get("slayer"), 1));
    }
}
