/*
 * Plays the intro director over three text stages and checks the button with the generated
 * character name. The click saves the character and loads the overworld. The load hook builds the
 * overworld from a world made by GenerateAndSave, so the last checks read the scene that
 * BuildOverworld creates.
 */
using System.Collections.Generic;
using System.IO;
using Urverden.Data;
using UnityEngine;
using Xunit;

public class IntroTests : OverworldScene
{
    [Fact]
    public void IntroShowsStagesThenTheNameButtonThenSavesAndLoadsTheOverworld()
    {
        string world = GenerateAndSave();
        var loaded = new List<string>();
        // Records each level load and builds the overworld with a player, so loading level 991
        // produces a real scene for the final checks.
        Application.onLoadLevel = level => { loaded.Add(level); BuildOverworld(world, true); };
        Transform root = null;
        Engine.Scene(() =>
        {
            root = Make("Text").transform;
            foreach (var stage in new[] { "intro_1", "intro_2", "intro_post_1" })
            {
                var go = Make(stage, root, typeof(GUIText));
                Add<TextTicker>(go, t => { t.text = new[] { stage + " text" }; t.tickRate = 0.05f; });
                // Stages start inactive, and the director switches them on one at a time.
                go.SetActive(false);
            }
            Add<Director_intro_interbeing>(Make("Director"), d => { d.textRoot = root; d.waitBeforeStarting = 0.1f; d.extraTime = 0.1f; });
        });
        // 0.3 seconds covers the 0.1 second wait plus a few ticks at 0.05, so only part of the
        // first stage's text is shown: a prefix of it between 2 and 8 characters long.
        Engine.RunSeconds(0.3f);
        var first = root.Find("intro_1").guiText;
        Assert.True(first.gameObject.active);
        Assert.StartsWith(first.text, "intro_1 text\n");
        Assert.InRange(first.text.Length, 2, 8);

        // By this point the first two stages have been destroyed after showing.
        Engine.RunSeconds(2.5f);
        Assert.Null(root.Find("intro_1"));
        Assert.Null(root.Find("intro_2"));
        GUI.drawn.Clear();
        Engine.Frame();
        // The text after "Button:" is the character name, and its first word comes from the base
        // culture's male names.
        string button = GUI.drawn.Find(d => d.StartsWith("Button:")).Substring("Button:".Length);
        Assert.Contains(button.Split(' ')[0], Culture.fromFile("cultures_base.json").male);

        // GUI coordinates run from the top while Input's run from the bottom, so this places the
        // click 150 pixels down, over the button.
        Input.mousePosition = new Vector3(150, Screen.height - 150, 0);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.Frame();
        Assert.True(root.Find("intro_post_1").gameObject.active);
        // After the post stage the overworld loads once, and the character file is saved under the
        // chosen name.
        Engine.RunSeconds(1.5f);
        Assert.Equal(new[] { "991_urverden_overworld" }, loaded);
        Assert.Equal("../Save/character_" + button + ".json", PlayerPrefs.GetString("characterFile"));
        Assert.Equal(button, SerializedData.BaseData.LoadFromFile<CharacterData>(PlayerPrefs.GetString("characterFile")).name);

        // The overworld loads the intro's character, which has no position yet, onto a site's cell.
        Directory.Delete(Path.GetDirectoryName(world), true);
        Assert.Equal(button, controller.data.name);
        Assert.Contains(overworld.sites, s => s.transform.position.x + 0.5f == player.transform.position.x && s.transform.position.z + 0.5f == player.transform.position.z);
        // A new character's overworld clock starts at this fixed date.
        Assert.Equal(new System.DateTime(700, 5, 1, 10, 0, 0), clock.gameTime);
    }
}
