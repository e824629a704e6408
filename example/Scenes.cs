/*
 * Register hands Host one builder per scene index, and each builder makes GameObjects, adds the
 * game's components and sets their fields directly. Small helpers stack on one another: Obj places
 * a plain child, Solid adds placeholder art, Part and Inspectable add collectables, and Ui,
 * Button, Text and Slider build fixed-size UI rects. BuildGame splits its work among
 * BuildIslandSettings, BuildTether, BuildHud, BuildPauseMenu and BuildDeathScreen, passing them
 * the components they fill in. The Prefabs root is never switched on, so the templates under it
 * stay dormant.
 */
using System;
using Pigeon.Movement;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

// Plays the part of the two scene files: builds scene 0 (main menu) and scene 1 (the game), wired as the
// editor would wire them. Roots are built inactive and switched on at the end, so every Awake sees a wired scene.
public static class Scenes
{
    /// <summary>
    /// Serves as both the player's spawn position and the death screen's start respawn point, so
    /// the two always agree.
    /// </summary>
    public static readonly Vector3 start = new Vector3(0, 10, 0);

    public static void Register()
    {
        // These indices match MenuController.LoadScene(1) on the Play button and the portal's
        // scene 0.
        Host.RegisterScene(0, BuildMainMenu);
        Host.RegisterScene(1, BuildGame);
    }

    static GameObject Root(string name, bool canvas = false)
    {
        // A Canvas needs a RectTransform, so canvas roots get one at creation.
        GameObject gameObject = canvas ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Switching the root off before any component is added keeps Unity from calling Awake
        // until the builder activates it.
        gameObject.SetActive(false);
        if (canvas)
        {
            gameObject.AddComponent<Canvas>();
        }
        return gameObject;
    }

    static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject gameObject = new GameObject(name);
        // With worldPositionStays false, the next line's position is relative to the parent.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    static Material Mat(string name)
    {
        // Each call makes a separate material, so tinting one part's material leaves the others
        // alone.
        return new Material { name = name, color = Color.white };
    }

    // Blank placeholder art: a renderer with a plain material and, where it is solid, a unit box collider.
    static GameObject Solid(string name, Transform parent, Vector3 localPosition, Vector3 size, bool collider = true)
    {
        GameObject gameObject = Obj(name, parent, localPosition);
        gameObject.AddComponent<MeshRenderer>().material = Mat("Placeholder");
        if (collider)
        {
            // Pieces built with collider false, such as the rotation arrows and the island object
            // variants, are visual only.
            gameObject.AddComponent<BoxCollider>().size = size;
        }
        return gameObject;
    }

    static RectTransform Ui(string name, Transform parent, Vector2 position, Vector2 size, Vector2 anchor, bool active = true)
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        RectTransform rect = (RectTransform)gameObject.transform;
        rect.SetParent(parent, false);
        // Setting both anchors to one point gives a rect of fixed size placed at an offset from
        // that point: with centre the offset is from the parent's middle, and with Vector2.zero it
        // is from the bottom-left corner.
        rect.anchorMin = anchor;
        rect.anchorMax = anchor;
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
        // Panels that appear later, such as the pause menu, the death screen and the info panels,
        // are built switched off.
        gameObject.SetActive(active);
        return rect;
    }

    static readonly Vector2 centre = new Vector2(0.5f, 0.5f);
    static readonly Vector2 buttonSize = new Vector2(300, 80);

    static Pigeon.Button Button(string name, Transform parent, Vector2 position, UnityAction action)
    {
        // Each button gets a child label named "<name> Label" that shows its name.
        Pigeon.Button button = Ui(name, parent, position, buttonSize, centre).gameObject.AddComponent<Pigeon.Button>();
        Text(name + " Label", button.transform, Vector2.zero).text = name;
        // Rebind buttons pass null and get no listener here.
        if (action != null)
        {
            button.OnClickDown.AddListener(action);
        }
        return button;
    }

    static TextMeshProUGUI Text(string name, Transform parent, Vector2 position)
    {
        // Text rects reuse the button size and sit centred on their parent.
        return Ui(name, parent, position, buttonSize, centre).gameObject.AddComponent<TextMeshProUGUI>();
    }

    static void BuildMainMenu()
    {
        GameObject canvas = Root("Main Menu", true);
        MovingMenu movingMenu = canvas.AddComponent<MovingMenu>();
        // The 3840-wide strip holds two 1920-wide pages side by side: the main page at x 0 and the
        // options page at x 1920.
        movingMenu.menu = Ui("Pages", canvas.transform, Vector2.zero, new Vector2(3840, 1080), centre);
        movingMenu.menuLength = -1920;

        Transform mainPage = Ui("Main Page", movingMenu.menu, Vector2.zero, new Vector2(1920, 1080), centre);
        Button("Play", mainPage, new Vector2(0, 100), () => MenuController.LoadScene(1));
        Button("Options", mainPage, new Vector2(0, 0), () => movingMenu.IncreaseMenuIndex(1));
        Button("Quit", mainPage, new Vector2(0, -100), Application.Quit);

        Transform optionsPage = Ui("Options Page", movingMenu.menu, new Vector2(1920, 0), new Vector2(1920, 1080), centre);
        Button("Back", optionsPage, new Vector2(0, -300), () => movingMenu.SetMenuIndex(0));

        // Turned on last, so MovingMenu wakes with menu and menuLength already set.
        canvas.SetActive(true);
    }

    static void BuildGame()
    {
        // Stays inactive, so the part spawner and island variants under it act only as templates.
        GameObject prefabs = Root("Prefabs");
        GameObject world = Root("World");
        world.AddComponent<FloatingWorldOrigin>();
        ProceduralIslands islands = world.AddComponent<ProceduralIslands>();
        ProceduralRocks rocks = world.AddComponent<ProceduralRocks>();
        BuildIslandSettings(islands, rocks, prefabs.transform);

        // The player faces +z from the start point; every part stands within reach at a turn of the view.
        GameObject player = Obj("Player", world.transform, start);
        // Layer 2 is Unity's built-in Ignore Raycast layer.
        player.layer = 2;
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        player.AddComponent<PlayerMovement>().jumpSpeed = 5;
        player.AddComponent<InputManager>();
        PlayerInteract interact = player.AddComponent<PlayerInteract>();
        MenuController menuController = player.AddComponent<MenuController>();
        PlayerDeath death = player.AddComponent<PlayerDeath>();
        player.AddComponent<GrapplingHook>();

        // As a child of the player, the camera moves with it, 0.8 above the player's pivot.
        GameObject cameraObject = Obj("Camera", player.transform, new Vector3(0, 0.8f, 0));
        PlayerLook look = cameraObject.AddComponent<PlayerLook>();
        look.camera = cameraObject.AddComponent<Camera>();
        look.input = player.GetComponent<InputManager>();
        interact.playerLook = look;

        // The deck's top face is at y 10.3 (9.8 + 1 / 2), and it spans x from -6 to 6 and z from 2
        // to 10. Parts at y 10.8 with a unit box therefore rest their bottoms on it.
        GameObject deck = Solid("Deck", world.transform, new Vector3(0, 9.8f, 6), new Vector3(12, 1, 8));
        AirshipPart part = Part<AirshipPart>("Airship Part", world.transform, new Vector3(0, 10.8f, 5));
        // Keeps three lines, matching interactionTextLinesCollected.
        part.interactionTextRightCollected = " <i>0<#A37DE7>1</color>2</i>\n R\n Q";
        Spyglass spyglass = Inspectable<Spyglass>("Spyglass", world.transform, new Vector3(3.5f, 10.8f, 3.5f));
        spyglass.titleText = "Spyglass";
        spyglass.fovSpeed = 2;
        spyglass.spyglassVignetteIntensity = 0.6f;
        spyglass.spyglassLensDistortionIntensity = -0.5f;
        Inspectable<RotatingInspectable>("Cannon", world.transform, new Vector3(-3.5f, 10.8f, 3.5f)).titleText = "Cannon";
        RespawnStation station = Part<RespawnStation>("Respawn Station", world.transform, new Vector3(5, 10.8f, 0));
        station.titleText = "Respawn Station";
        station.respawnPoint = new Vector3(0, 1, 0);
        BuildTether(world.transform);

        GameObject portal = Obj("Portal", world.transform, new Vector3(0, 10.5f, -8));
        // A 2 by 3 by 1 trigger at z -8 sends the player back to scene 0, the main menu.
        BoxCollider portalTrigger = portal.AddComponent<BoxCollider>();
        portalTrigger.size = new Vector3(2, 3, 1);
        portalTrigger.isTrigger = true;
        portal.AddComponent<LoadSceneOnTriggerEnter>().scene = 0;

        GameObject volumeObject = Root("Post Processing");
        Volume volume = volumeObject.AddComponent<Volume>();
        // The profile is made in code, with a 0.2 vignette and a lens distortion that starts
        // inactive.
        volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        volume.profile.Add<Vignette>().intensity.value = 0.2f;
        volume.profile.Add<LensDistortion>().active = false;

        GameObject cursorCanvas = Root("Cursor Canvas", true);
        interact.cursorCanvas = cursorCanvas.GetComponent<Canvas>();
        // A 32 by 32 cursor anchored at the cursor canvas's bottom-left corner.
        interact.cursor = Ui("Cursor", cursorCanvas.transform, Vector2.zero, new Vector2(32, 32), Vector2.zero).gameObject.AddComponent<UICursor>();

        GameObject canvas = Root("Player Canvas", true);
        interact.playerCanvas = canvas.GetComponent<Canvas>();
        // The HUD, pause menu and death screen all hang under Player Canvas, which is switched on
        // only at the end of BuildGame.
        BuildHud(interact, canvas.transform);
        BuildPauseMenu(menuController, death, canvas.transform);
        BuildDeathScreen(death, player.transform, canvas.transform);

        // An AirshipPart template under the inactive Prefabs root, so its Awake does not run while
        // it stays there; PlayerDeath gets it as partSpawner.
        GameObject spawner = Part<AirshipPart>("Part Spawner", prefabs.transform, Vector3.zero).gameObject;
        spawner.GetComponent<AirshipPart>().titleText = "Part Spawner";
        death.partSpawner = spawner;

        world.SetActive(true);
        volumeObject.SetActive(true);
        canvas.SetActive(true);
    }

    static T Part<T>(string name, Transform parent, Vector3 position) where T : Collectable
    {
        // Every part starts with a unit box collider, which callers may resize. Because
        // Collectable requires a WindObject, AddComponent also adds one.
        return Solid(name, parent, position, Vector3.one).AddComponent<T>();
    }

    static T Inspectable<T>(string name, Transform parent, Vector3 position) where T : RotatingInspectable
    {
        T part = Part<T>(name, parent, position);
        // The vertical rotator nests inside the horizontal one, 0.3 above the pivot. The camera
        // focus sits 0.5 up and 0.3 toward -z.
        part.horizontalRotator = Obj("Horizontal Rotator", part.transform, Vector3.zero).transform;
        part.verticalRotator = Obj("Vertical Rotator", part.horizontalRotator, new Vector3(0, 0.3f, 0)).transform;
        part.cameraFocus = Obj("Camera Focus", part.transform, new Vector3(0, 0.5f, -0.3f)).transform;
        return part;
    }

    static void BuildTether(Transform world)
    {
        GameObject ropeObject = Obj("Rope", world, Vector3.zero);
        ropeObject.AddComponent<LineRenderer>();
        VertletRope rope = ropeObject.AddComponent<VertletRope>();
        // The tether ends stand 5 apart along z (2.5 to -2.5), which is within the rope's
        // maxLength of 6.
        rope.maxLength = 6;
        rope.segments = 12;
        RideableRope rideable = ropeObject.AddComponent<RideableRope>();
        rideable.transform = ropeObject.transform;
        rideable.rideDistance = 1.5f;
        rideable.moveSpeed = 3;
        rideable.moveSpeedAcceleration = 5;
        rideable.titleText = "Rope";
        rideable.leftText = "Ride";
        rideable.rightText = " E";
        rideable.textLines = 1;

        // A tether's pivot is the bottom of its box, where the rope is tied.
        Tether host = Part<Tether>("Tether Host", world, new Vector3(-5, 10.55f, 2.5f));
        Tether end = Part<Tether>("Tether End", world, new Vector3(-5, 10.55f, -2.5f));
        host.GetComponent<BoxCollider>().size = end.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
        // A 0.5 box centred 0.25 up runs from the pivot to 0.5 above it, so here it spans y 10.55
        // to 11.05.
        host.GetComponent<BoxCollider>().center = end.GetComponent<BoxCollider>().center = new Vector3(0, 0.25f, 0);
        // Both ends share one rope and point at each other, and only the host is marked as the
        // host tether.
        host.hostTether = true;
        host.rope = end.rope = rope;
        host.connectedTether = end;
        end.connectedTether = host;
        host.mass = end.mass = 1;
    }

    static void BuildHud(PlayerInteract interact, Transform canvas)
    {
        // Anchored bottom-left, the offset (960, 540) puts the crosshair at the middle of a 1920
        // by 1080 canvas.
        interact.crosshair = Ui("Crosshair", canvas, new Vector2(960, 540), new Vector2(16, 16), Vector2.zero);
        interact.previewMaterialClear = Mat("Preview");
        interact.previewColorLerpSpeed = 10;
        interact.previewColorClear = new Color(0.3f, 0.8f, 1f, 0.5f);
        interact.previewColorObstructed = new Color(1f, 0.2f, 0.2f, 0.5f);
        interact.uiColorWhite = Color.white;
        interact.uiColorRed = Color.red;
        interact.outlineMaskMaterial = Mat("Outline Mask");
        interact.outlineFillMaterial = Mat("Outline Fill");

        interact.rotationArrows = Obj("Rotation Arrows", canvas, Vector3.zero).transform;
        // The arrows start at zero scale and switched off; Collectable's OnRotationBegin switches
        // them on while a held part turns.
        interact.rotationArrows.localScale = Vector3.zero;
        interact.horizontalArrow = Solid("Horizontal Arrow", interact.rotationArrows, Vector3.zero, Vector3.one, false).GetComponent<Renderer>();
        interact.verticalArrow = Solid("Vertical Arrow", interact.rotationArrows, Vector3.zero, Vector3.one, false).GetComponent<Renderer>();
        interact.rotationArrows.gameObject.SetActive(false);
        interact.arrowScaleSpeed = 10;

        // Both info panels start switched off and zero-sized, each inside a 4-thick RectOutline
        // for the title.
        interact.interactionInfoTitleOutline = Ui("Info Title", canvas, Vector2.zero, Vector2.zero, Vector2.zero, false).gameObject.AddComponent<Pigeon.RectOutline>();
        interact.interactionInfoTitleOutline.thickness = 4;
        interact.interactionTitleText = Text("Info Title Text", interact.interactionInfoTitleOutline.transform, Vector2.zero);
        interact.interactionInfoDetailOutline = Ui("Info Detail", canvas, Vector2.zero, Vector2.zero, Vector2.zero, false).gameObject.AddComponent<Pigeon.RectOutline>();
        // The left and right texts sit 100 either side of the detail panel's middle.
        interact.interactionTextLeft = Text("Info Text Left", interact.interactionInfoDetailOutline.transform, new Vector2(-100, 0));
        interact.interactionTextRight = Text("Info Text Right", interact.interactionInfoDetailOutline.transform, new Vector2(100, 0));
        interact.interactInfoSpeed = 10;
        interact.interactTitleWidth = 300;
        interact.interactDetailWidth = 400;
        interact.interactionInfoOffset = new Vector2(40, 40);

        // A 4-high line with no width yet, switched off, together with its distance label.
        interact.lineRect = Ui("Line", canvas, Vector2.zero, new Vector2(0, 4), Vector2.zero, false).gameObject.AddComponent<Graphic>();
        interact.lineRightText = Ui("Line Distance", canvas, Vector2.zero, new Vector2(120, 40), Vector2.zero, false).gameObject.AddComponent<TextMeshProUGUI>();
    }

    static void BuildPauseMenu(MenuController menuController, PlayerDeath death, Transform canvas)
    {
        menuController.menu = Ui("Menu", canvas, Vector2.zero, new Vector2(1920, 1080), centre, false).gameObject;
        menuController.menuMove = Ui("Menu Move", menuController.menu.transform, Vector2.zero, new Vector2(1920, 1080), centre);
        // The title starts at titleOutPosition, -1200, and its in position is -600.
        menuController.title = Ui("Title", canvas, new Vector2(-1200, 400), new Vector2(600, 120), centre, false);
        Text("Title Text", menuController.title, Vector2.zero).text = "Paused";
        menuController.titleOutPosition = -1200;
        menuController.titleInPosition = -600;
        menuController.menuLength = 600;
        menuController.subMenuHeight = 1080;
        menuController.menuMoveSpeed = 10;
        menuController.cameraRectSpeed = 0.1f;

        // Sub menu n slides the pages by n * menuLength, so page n sits at -n * menuLength.
        Transform pausePage = Ui("Pause Page", menuController.menuMove, new Vector2(-600, 0), new Vector2(600, 1080), centre);
        // Resume and Back both call DecreaseSubMenu, and Options calls IncreaseSubMenu.
        Button("Resume", pausePage, new Vector2(0, 200), menuController.DecreaseSubMenu);
        Button("Options", pausePage, new Vector2(0, 100), menuController.IncreaseSubMenu);
        Button("Die", pausePage, new Vector2(0, 0), menuController.OpenDeathScreenTEMP);
        Button("Main Menu", pausePage, new Vector2(0, -100), () => MenuController.LoadScene(0));
        Button("Quit", pausePage, new Vector2(0, -200), menuController.QuitToDesktop);

        // The options page is sub menu 2: -2 * 600 = -1200.
        Transform optionsPage = Ui("Options Page", menuController.menuMove, new Vector2(-1200, 0), new Vector2(600, 1080), centre);
        Button("Sensitivity Tab", optionsPage, new Vector2(-150, 400), () => menuController.SetOptionsSubMenu(0));
        Button("Controls Tab", optionsPage, new Vector2(150, 400), () => menuController.SetOptionsSubMenu(1));
        Button("Back", optionsPage, new Vector2(0, -450), menuController.DecreaseSubMenu);
        // The 2160-tall container stacks two 1080 pages, sensitivity at 0 and controls at -1080,
        // matching subMenuHeight. SetOptionsSubMenu 0 or 1 picks between them.
        menuController.optionsSubMenus = Ui("Options Sub Menus", optionsPage, Vector2.zero, new Vector2(600, 2160), centre);

        Transform sensitivity = Ui("Sensitivity", menuController.optionsSubMenus, Vector2.zero, new Vector2(600, 1080), centre);
        // The arguments are y then value: Look Sensitivity sits at y 0 with value 100, and Zoom
        // Sensitivity at y -100 with value 1.
        Slider(sensitivity, "Look Sensitivity", 0, 100, menuController.SetLookSensitivity);
        Slider(sensitivity, "Zoom Sensitivity", -100, 1, menuController.SetZoomSensitivity);

        Transform controls = Ui("Controls", menuController.optionsSubMenus, new Vector2(0, -1080), new Vector2(600, 1080), centre);
        foreach (RebindButton.InputBindings binding in Enum.GetValues(typeof(RebindButton.InputBindings)))
        {
            // Makes one button per enum value, stepping 90 down from y 300: value 0 at 300, 1 at
            // 210, 2 at 120.
            Pigeon.Button button = Button("Rebind " + binding, controls, new Vector2(0, 300 - (int)binding * 90), null);
            RebindButton rebind = button.gameObject.AddComponent<RebindButton>();
            // The label made by Button is the only TextMeshProUGUI under it.
            rebind.text = button.GetComponentsInChildren<TextMeshProUGUI>(true)[0];
            rebind.menuController = menuController;
            rebind.inputBinding = binding;
        }
    }

    static void Slider(Transform parent, string name, float y, float value, UnityAction<float> action)
    {
        Slider slider = Ui(name, parent, new Vector2(0, y), new Vector2(400, 40), centre).gameObject.AddComponent<Slider>();
        slider.minValue = 0;
        slider.maxValue = 200;
        // The value is set before the listener is added, so this starting value never reaches the
        // menu controller's setter.
        slider.value = value;
        slider.onValueChanged.AddListener(action);
    }

    static void BuildDeathScreen(PlayerDeath death, Transform player, Transform canvas)
    {
        death.player = player;
        death.deathHeight = -50;
        // This is the same point the player is built at.
        death.startRespawnPoint = start;
        death.deathCanvas = Ui("Death Screen", canvas, Vector2.zero, new Vector2(1920, 1080), centre, false).gameObject;
        Text("Death Text", death.deathCanvas.transform, new Vector2(0, 200)).text = "You fell";
        Button("Respawn At Start", death.deathCanvas.transform, new Vector2(-200, 0), death.RespawnAtStart);
        // The station button is kept as a GameObject so PlayerDeath can reach it.
        death.respawnStationButton = Button("Respawn At Station", death.deathCanvas.transform, new Vector2(200, 0), death.RespawnAtRespawnStation).gameObject;
    }

    static void BuildIslandSettings(ProceduralIslands islands, ProceduralRocks rocks, Transform prefabs)
    {
        islands.vertexColorsMaterial = Mat("Vertex Colors");
        islands.startingIslandSeed = 1234;
        // The first island's position is 20 below the player's start height of 10.
        islands.startingIslandPosition = new Vector3(0, -10, 0);
        islands.chunkViewDistance = 1;
        islands.minIslandSize = 10;
        islands.maxIslandSize = 30;
        islands.verticesPerMeter = 1;
        islands.normalCurve = AnimationCurve.Linear(0, 0, 1, 1);
        islands.sizeCurve = AnimationCurve.Linear(0, 0, 1, 1);
        islands.maxObjectDistanceFromPlayer = 1000;
        islands.minObjectHeight = -300;
        islands.minObjectSubtypes = 1;
        islands.maxObjectSubtypes = 3;
        islands.objectWeightingCurve = AnimationCurve.Linear(0, 0.3f, 1, 0.6f);
        islands.objectScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
        islands.objectScaleJitter = 0.1f;
        islands.woodBaseColor = new Color(0.4f, 0.25f, 0.1f);
        islands.woodBaseColorWeight = 0.5f;

        // A tree is a trunk with a Leaves child one unit up. Trees and rocks pass false for
        // color1IsLeaf, and bushes pass true.
        GameObject tree = Solid("Tree", prefabs, Vector3.zero, Vector3.one, false);
        Solid("Leaves", tree.transform, Vector3.up, Vector3.one, false);
        islands.trees = new[] { Asset(tree, false) };
        islands.bushes = new[] { Asset(Solid("Bush", prefabs, Vector3.zero, Vector3.one, false), true) };
        rocks.rocks = new[] { Asset(Solid("Rock", prefabs, Vector3.zero, Vector3.one, false), false) };

        ProceduralIslands.ChunkObject rockIsland = new ProceduralIslands.ChunkObject("Rock Island", 10);
        // The Rock Island chunk object spawns through islands.GenerateRockIsland.
        rockIsland.spawnMethod.AddListener(islands.GenerateRockIsland);
        islands.chunkObjects.Add(rockIsland);
    }

    // One object type that grows in every biome, with a single placeholder variant.
    static ProceduralObject Asset(GameObject variant, bool color1IsLeaf)
    {
        ProceduralObject asset = ScriptableObject.CreateInstance<ProceduralObject>();
        asset.name = variant.name;
        // Abundance rises linearly from 0.5 to 1.
        asset.abundanceCurve = AnimationCurve.Linear(0, 0.5f, 1, 1);
        asset.variants = new[] { variant };
        asset.color1IsLeaf = color1IsLeaf;
        Array biomes = Enum.GetValues(typeof(Biomes.Biome));
        // Makes one entry per Biome value, four in all, each given that biome in declaration
        // order.
        asset.biomes = new ProceduralObject.Biome[biomes.Length];
        for (int i = 0; i < biomes.Length; i++)
        {
            asset.biomes[i].biome = (Biomes.Biome)biomes.GetValue(i);
        }
        return asset;
    }
}
