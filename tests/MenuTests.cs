// The main menu and level selection.
using System;
using System.Linq;
using Dordevel;
using Dordevel.LevelManagment;
using Dordevel.UserInterface.MainMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Shared by every tile built here, so a test can use Assert.Same to check which stars a tile
    /// shows as earned.
    /// </summary>
    private static readonly Sprite StarOn = new Sprite();

    [Fact]
    public void MainMenuShowsOnePanelAtATimeAndSettingsOnTop()
    {
        // Each name is both a child object under the menu root and, with "GameObject" appended,
        // the controller field that is wired to that child below.
        string[] panels = { "mainPanel", "otherGames", "topScore", "airplaneSelection", "settings" };
        GameObject root = null, buttons = null;
        TopbarUiController topbar = null;
        EngineHost.Build(() =>
        {
            root = new GameObject("Menu");
            foreach (string panel in panels)
            {
                new GameObject(panel).transform.SetParent(root.transform);
            }
            var menu = root.AddComponent<MainMenuUiController>();
            foreach (string panel in panels)
            {
                EngineHost.SetField(menu, panel + "GameObject", root.transform.Find(panel).gameObject);
            }
            // The three buttons share one object and are pressed by calling their handlers
            // directly, with no reference to the menu set here.
            buttons = new GameObject("Buttons", typeof(OpenAirplaneSelectionUiButton), typeof(OpenSettingsUiButton), typeof(BackToMainMenuUiButton));
            topbar = new GameObject("Topbar", typeof(TopbarUiController)).GetComponent<TopbarUiController>();
            new GameObject("Score", typeof(Text)).transform.SetParent(topbar.transform);
            // Reset runs as the editor would run it, after the Score text is already a child of
            // the top bar.
            EngineHost.CallEditorMessage(topbar, "Reset");
        });
        // Lists the names of the root's active children in child order, comma-joined, so
        // "airplaneSelection,settings" means two panels are visible at once.
        string Shown() => string.Join(",", root.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

        Assert.Equal("mainPanel", Shown());
        buttons.GetComponent<OpenAirplaneSelectionUiButton>().OnButtonPressedEventHandler();
        Assert.Equal("airplaneSelection", Shown());
        // Settings opens on top of the airplane selection instead of replacing it.
        buttons.GetComponent<OpenSettingsUiButton>().OnButtonPressedEventHandler();
        Assert.Equal("airplaneSelection,settings", Shown());
        // Back hides both open panels and leaves the main panel alone on screen.
        buttons.GetComponent<BackToMainMenuUiButton>().OnButtonPressedEventHandler();
        Assert.Equal("mainPanel", Shown());

        // The score is padded to four digits: "120" is shown as "0120".
        topbar.UpdateScoreValue("120");
        Assert.Equal("0120", topbar.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void LevelSelectionListsSortedTilesScrollsToFirstUndoneAndLoadsTheChoice()
    {
        // Level 1 gets three earned stars before any scene is built, so the list reads level 1 as
        // done and level 2 as the first level not done.
        new LevelProgressContainer().SetEarnedStars(1, 3);
        var catalogue = ScriptableObject.CreateInstance<LevelManagerScriptableObject>();
        // The tutorial entry belongs to another section, so the InAir list has to leave it out;
        // the three InAir entries are added out of order to check the sort by ID.
        catalogue.GetLevelParameters(ELevelSectionId.Tutorial).Add(Level(0, 0));
        catalogue.GetLevelParameters(ELevelSectionId.InAir).AddRange(new[] { Level(3, 9), Level(1, 0), Level(2, 3) });
        EngineHost.CallEditorMessage(catalogue, "OnValidate");
        // The Menu scene holds the game instance and the list; Level2 is empty and exists only so
        // that the scenePath "Level2" built by Level can be loaded.
        EngineHost.RegisterScenes(("Menu", () =>
        {
            new GameObject("GameInstance", typeof(AcceptAnalytics), typeof(PlayerProfile), typeof(GameState));
            LevelList(catalogue);
        }), ("Level2", () => { }));
        EngineHost.LoadFirstScene();
        // Pooled tiles in different places show which one the list scrolls to.
        GameObject.Find("Pool").transform.GetChild(1).position = new Vector3(0, -100, 0);
        // The list is filled in this step, after the tile has been moved, so the scroll position
        // comes from where that tile stands.
        EngineHost.Step();

        Transform content = GameObject.Find("Content").transform;
        LevelSelectionItem[] tiles = content.Cast<Transform>().Select(t => t.GetComponent<LevelSelectionItem>()).ToArray();
        Assert.Equal(new[] { 1, 2, 3 }, tiles.Select(t => t.ID));
        // The expected offset of +100 cancels the -100 given to the second pooled tile, which in
        // the sorted order belongs to level 2.
        Assert.Equal(new Vector3(0, 100, 0), content.localPosition);
        Assert.Equal("Island Loop", tiles[1].transform.Find("Name").GetComponent<Text>().text);
        // Level 1 has all three stars earned, so each star image carries the shared StarOn sprite,
        // and its New badge is off.
        Assert.All(tiles[0].transform.Find("Stars").Cast<Transform>(), t => Assert.Same(StarOn, t.GetComponent<Image>().sprite));
        Assert.False(tiles[0].transform.Find("New").GetComponent<Image>().enabled);

        // Choosing the second tile loads the scene named by level 2's scenePath and records level
        // 2 as the current level on GameState.
        tiles[1].ConfrimSelectedScene();
        EngineHost.Step();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameState.Instance.CurrentLevelParameters.ID);
    }

    [Fact]
    public void LevelSelectionListsEveryTileWithoutAPlayerProfile()
    {
        var catalogue = ScriptableObject.CreateInstance<LevelManagerScriptableObject>();
        catalogue.GetLevelParameters(ELevelSectionId.InAir).AddRange(new[] { Level(2, 3), Level(1, 0) });
        // No game instance or profile exists here, yet both InAir levels must still be listed,
        // sorted as 1 then 2.
        EngineHost.Build(() => LevelList(catalogue));
        EngineHost.Step();
        Transform content = GameObject.Find("Content").transform;
        Assert.Equal(new[] { 1, 2 }, content.Cast<Transform>().Select(t => t.GetComponent<LevelSelectionItem>().ID));
    }

    [Theory]
    [InlineData(3, "Footer", "Island Loop")]
    [InlineData(4, "Locked", "0004")]
    [InlineData(-1, "Soon", "")]
    public void TileShowsOpenedLockedOrComingSoonFromThePlayersStars(int starsToOpen, string shown, string text)
    {
        // The player holds three stars, earned on level 9, which is absent from this test. Against
        // that count, a threshold of 3 opens the tile, 4 locks it, and -1 marks it as coming soon.
        new LevelProgressContainer().SetEarnedStars(9, 3);
        Make<PlayerProfile>("Profile");
        GameObject tile = null;
        EngineHost.Build(() => tile = Tile());
        var level = Level(2, starsToOpen);
        // For level 2 the default name is the "Island Loop" expected in the open case.
        level.ResetNameAsDefault();

        tile.GetComponent<LevelSelectionItem>().Init(level);

        foreach (string view in new[] { "Footer", "Locked", "Soon" })
        {
            // Exactly one of the three views is active in each case.
            Assert.Equal(view == shown, tile.transform.Find(view).gameObject.activeSelf);
        }
        Assert.Equal(shown == "Footer", tile.transform.Find("New").GetComponent<Image>().enabled);
        // A locked tile shows the stars it needs, padded to four digits ("4" becomes "0004"), in
        // the Text under Locked. The other cases check the level name, which stays empty when the
        // level is coming soon.
        Assert.Equal(text, tile.transform.Find(shown == "Locked" ? "Locked/Stars" : "Name").GetComponent<Text>().text);
    }

    private static PlayableLevelParameters Level(int id, int starsToOpen)
    {
        // Private fields are set by reflection, and scenePath is "Level" plus the id, so level 2
        // points at the scene named "Level2".
        var level = new PlayableLevelParameters();
        EngineHost.SetField(level, "id", id);
        EngineHost.SetField(level, "scenePath", "Level" + id);
        EngineHost.SetField(level, "starsToOpen", starsToOpen);
        return level;
    }

    /// <summary>The InAir level list as its scene lays it out: a scroll view with a pool of two tiles.</summary>
    private static void LevelList(LevelManagerScriptableObject catalogue)
    {
        // The prefab stays inactive so the template itself never shows; the pool makes its tiles
        // from it.
        var prefab = Tile();
        prefab.SetActive(false);
        var view = new GameObject("Levels", typeof(RectTransform), typeof(LevelSelectionScrollView));
        // ScrollRect and ObjectPool are fetched rather than added, so the scroll view component
        // brings them along with itself.
        var scroll = view.GetComponent<ScrollRect>();
        scroll.viewport = (RectTransform)new GameObject("Viewport", typeof(RectTransform)).transform;
        scroll.viewport.SetParent(view.transform);
        scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
        // Content sits under Viewport, as in a standard ScrollRect hierarchy.
        scroll.content.SetParent(scroll.viewport);
        var pool = view.GetComponent<Dordevel.Utility.ObjectPool>();
        EngineHost.SetField(pool, "prefabGameObject", prefab);
        // Two pooled tiles for three InAir levels means the pool has to grow while the first list
        // test fills the list.
        EngineHost.SetField(pool, "poolSize", 2);
        // The container is a separate object named Pool, which the first list test finds by name
        // to move one tile.
        EngineHost.SetField(pool, "containerTransform", new GameObject("Pool").transform);
        var script = view.GetComponent<LevelSelectionScrollView>();
        EngineHost.SetField(script, "sectionId", ELevelSectionId.InAir);
        EngineHost.SetField(script, "levelsManager", catalogue);
        // OnValidate wires the scroll view as the inspector would, and only after all its fields
        // are set.
        EngineHost.CallEditorMessage(script, "OnValidate");
    }

    /// <summary>A level tile as its prefab is laid out, its references set in the inspector.</summary>
    private static GameObject Tile()
    {
        var tile = new GameObject("Tile", typeof(RectTransform), typeof(LevelSelectionItem));
        // Every child gets a RectTransform first and keeps its local layout, since
        // worldPositionStays is false.
        GameObject Child(Transform parent, string name, params Type[] types)
        {
            var child = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
            child.transform.SetParent(parent, false);
            return child;
        }
        var item = tile.GetComponent<LevelSelectionItem>();
        EngineHost.SetField(item, "levelImage", Child(tile.transform, "Image", typeof(Image)).GetComponent<Image>());
        EngineHost.SetField(item, "newIconImage", Child(tile.transform, "New", typeof(Image)).GetComponent<Image>());
        EngineHost.SetField(item, "levelNameText", Child(tile.transform, "Name", typeof(Text)).GetComponent<Text>());
        EngineHost.SetField(item, "imageFooterGameObject", Child(tile.transform, "Footer"));
        EngineHost.SetField(item, "levelComingSoonGameObject", Child(tile.transform, "Soon"));
        var locked = Child(tile.transform, "Locked");
        // Two objects are named Stars. This Text sits under Locked and holds the star count, while
        // the tile's direct child Stars holds the earned-star images; transform.Find("Stars") on
        // the tile returns that direct child.
        Child(locked.transform, "Stars", typeof(Text));
        EngineHost.SetField(item, "levelLockedGameObject", locked);
        var stars = Child(tile.transform, "Stars", typeof(LevelEarnedStars)).GetComponent<LevelEarnedStars>();
        // One image for each of the three stars a level can earn.
        for (int i = 0; i < 3; i++)
        {
            Child(stars.transform, "Star" + i, typeof(Image));
        }
        EngineHost.SetField(stars, "enabledStarSprite", StarOn);
        EngineHost.SetField(stars, "disabledStarSprite", new Sprite());
        // The stars are validated once their three images exist and before the item is validated,
        // so the item is wired to a finished stars object.
        EngineHost.CallEditorMessage(stars, "OnValidate");
        EngineHost.SetField(item, "levelEarnedStars", stars);
        EngineHost.CallEditorMessage(item, "OnValidate");
        return tile;
    }
}
