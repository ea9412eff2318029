using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's scenes as the engine would load them: the garage "Menu" and the tracks, with
/// the objects that the scripts look up or are given, named after the fields they fill. Cars, rims,
/// spoilers, the checkpoint, materials, textures and sounds are assets made once.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: BuildMenu makes one button per entry in this order, plus "Track5". Only the
    /// first button is playable, and each later button's lock text names the track before it.
    /// </summary>
    public static readonly string[] Tracks = { "ParkingLot", "Docks", "Factory", "Tokol" };
    /// <summary>
    /// CarNames, CarPrices and CarColors are parallel to cars, so index i describes cars[i] and all
    /// three need the same length and order. For example, index 1 is the Coupe, priced 40000, in
    /// blue.
    /// </summary>
    static readonly string[] CarNames = { "Hatchback", "Coupe", "Sedan" };
    static readonly int[] CarPrices = { 0, 40000, 90000 };
    static readonly Color[] CarColors = { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.8f), new Color(0.9f, 0.9f, 0.9f) };
    static Transform[] cars;
    static GameObject[] stockRims, rims, spoilers;
    static GameObject checkpoint;
    static Material[] carPaints;
    static Material rimPaint, tyreSmoke, brakeDiscGlow, garage;
    static Texture[] garageTextures;
    static AudioClip[] clicks, repairSounds, paintSounds;

    public static void Build(string scene)
    {
        // Any other name, "Track5" included, returns before anything is made, so loading it gives
        // an empty scene.
        if (scene != "Menu" && !Tracks.Contains(scene)) return;
        // Engine.Reset destroys every root object, these assets included, so assets are made on
        // the first build and again whenever the first car compares equal to null.
        if (cars == null || cars[0] == null) MakeAssets();
        // The adverts are made with the first scene and kept.
        if (Object.FindObjectOfType(typeof(Ads)) == null) new GameObject("Ads").AddComponent<Ads>();
        new GameObject("Changable Wheels").AddComponent<RCC_ChangableWheels>().wheels = rims.Select(r => new RCC_ChangableWheels.ChangableWheels { wheel = r }).ToArray();
        new GameObject("Changable Spoilers").AddComponent<RCC_ChangableSpoilers>().cars = new[] { new RCC_ChangableSpoilers.Cars { spoilers = spoilers } };
        // There are three offsets, one per rim set in wheel order. The Mesh, Spoke and Deep Dish
        // rims move the discs 0.02, 0.05 and 0.08 along the axle.
        new GameObject("Brake Discs").AddComponent<MoveBrakeDisc>().rimOffsets = new[] { 0.02f, 0.05f, 0.08f };
        if (scene == "Menu") BuildMenu();
        else BuildTrack(scene);
    }

    static void BuildMenu()
    {
        CarCameras cameras = new GameObject("Car Cameras").AddComponent<CarCameras>();
        cameras.cameras = new[] { new GameObject("Car Camera"), new GameObject("Wheel Camera") };
        CarSpawnerMenu spawner = new GameObject("Car Spawner").AddComponent<CarSpawnerMenu>();
        spawner.camera = cameras;
        spawner.cars = Enumerable.Range(0, cars.Length).Select(i => new CarSpawnerMenu.Car
        {
            car = cars[i], carColor = carPaints[i], rimColor = rimPaint, stockRim = stockRims[i],
            stockCarColor = CarColors[i], stockRimColor = new Color(0.6f, 0.6f, 0.6f), name = CarNames[i], price = CarPrices[i],
        }).ToArray();

        GameObject menuObject = new GameObject("Menu");
        menuObject.AddComponent<AudioSource>();
        // Build runs inside Engine.LoadScene, which holds every Awake until the builder returns.
        // So Menu wakes with the fields set below already in place.
        Menu menu = menuObject.AddComponent<Menu>();
        // Fill runs before the assignments below and fills only fields that are still null. Of the
        // canvases it makes, only mainCanvas starts switched on.
        Fill(menu, "mainCanvas");
        string[] buttons = Tracks.Concat(new[] { "Track5" }).ToArray();
        menu.sceneButtons = buttons.Select((name, i) => new Menu.Scene
        {
            button = Placeholder<Image>(name + "Button").gameObject,
            highScoreText = Placeholder<Text>(name + "Lock"),
            isPlayable = i == 0,
        }).ToArray();
        // Button i's lock text names the track before it. For example, Docks reads "30000 on
        // ParkingLot" and Track5 reads "30000 on Tokol", while the first button's text stays
        // empty.
        for (int i = 1; i < buttons.Length; i++) menu.sceneButtons[i].highScoreText.text = "30000 on " + buttons[i - 1];
        menu.unavaliableSceneColor = new Color(0.3f, 0.3f, 0.3f);
        menu.garageMaterial = garage;
        menu.garageTextures = garageTextures;
        menu.click1 = clicks[0];
        menu.click2 = clicks[1];
        menu.click3 = clicks[2];
        menu.click4 = clicks[3];
        menu.denySound = clicks[4];
        menu.repairSounds = repairSounds;
        menu.paintSounds = paintSounds;
    }

    static void BuildTrack(string scene)
    {
        new GameObject("Main Camera").AddComponent<RCC_Camera>();
        // carController is left unset here, and DynamicTyreSmoke.Update does nothing while it is
        // null.
        DynamicTyreSmoke smoke = new GameObject("Tyre Smoke").AddComponent<DynamicTyreSmoke>();
        smoke.tyreSmoke = tyreSmoke;
        smoke.brakeDisc = brakeDiscGlow;
        smoke.glowColor = new Color(1f, 0.3f, 0f);
        CarSpawner spawner = new GameObject("Car Spawner").AddComponent<CarSpawner>();
        spawner.cars = cars;
        spawner.stockRims = stockRims;
        spawner.tiltToggle = Placeholder<Toggle>("tiltToggle");
        CarAndWheelPainter painter = new GameObject("Car Painter").AddComponent<CarAndWheelPainter>();
        painter.carColors = carPaints;
        painter.rimColor = rimPaint;
        CheckPoints checkPoints = new GameObject("Checkpoints").AddComponent<CheckPoints>();
        checkPoints.checkpoint = checkpoint;
        // CheckPoints takes these three points in turn, modulo their count, so after Point2 the
        // next checkpoint goes back to Point0. The points are scene objects, so they are unloaded
        // with the track.
        checkPoints.points = new[] { new Vector3(30, 0, 30), new Vector3(-40, 0, 80), new Vector3(0, 0, 120) }
            .Select((at, i) => { GameObject point = new GameObject("Point" + i); point.transform.position = at; return point.transform; }).ToArray();
        ScoreListener score = new GameObject("Score Listener").AddComponent<ScoreListener>();
        score.sceneName = scene;
        score.leaderboardId = scene + "_LEADERBOARD";
        Fill(score, "gameCanvas");
        // This works because Fill has just given doubleMoneyButton a placeholder if it was null;
        // the button starts hidden.
        score.doubleMoneyButton.SetActive(false);
        ArrowLookAtCheckpoint arrow = new GameObject("Arrow").AddComponent<ArrowLookAtCheckpoint>();
        arrow.arrow = arrow.transform;
        arrow.speed = 5;
        // The start lights go after three seconds and leave the track's name on screen.
        GameObject lights = new GameObject("Start Lights");
        TimedObjectDestructor destructor = lights.AddComponent<TimedObjectDestructor>();
        // TimedObjectDestructor keeps these fields private, so SetField reaches them by name. A
        // name that does not match gives GetField null, and the SetValue call then throws.
        SetField(destructor, "m_TimeOut", 3f);
        SetField(destructor, "m_DetachChildren", true);
        Child(lights, "Track Name").AddComponent<Text>().text = scene;
    }

    static void MakeAssets()
    {
        rimPaint = new Material { name = "Rim Paint" };
        tyreSmoke = new Material { name = "Tyre Smoke" };
        brakeDiscGlow = new Material { name = "Brake Disc Glow" };
        garage = new Material { name = "Garage" };
        garageTextures = new[] { "Garage Concrete", "Garage Brick", "Garage Neon" }.Select(n => new Texture { name = n }).ToArray();
        // Menu reads these clips by index, with the fifth as the deny sound. AudioSource counts a
        // clip as playing for its length in real time, so a 0.2 s click lasts two 0.1 s taps and a
        // 1.5 s repair sound lasts fifteen.
        clicks = new[] { "click1", "click2", "click3", "click4", "deny" }.Select(n => new AudioClip { name = n, length = 0.2f }).ToArray();
        repairSounds = new[] { "wrench", "drill" }.Select(n => new AudioClip { name = n, length = 1.5f }).ToArray();
        paintSounds = new[] { "spray", "brush" }.Select(n => new AudioClip { name = n, length = 1f }).ToArray();
        carPaints = CarNames.Select(n => new Material { name = n + " Paint" }).ToArray();
        stockRims = CarNames.Select(n => Asset(n + " Stock Rim")).ToArray();
        rims = new[] { "Mesh Rim", "Spoke Rim", "Deep Dish Rim" }.Select(Asset).ToArray();
        spoilers = new[] { "Lip Spoiler", "Wing Spoiler" }.Select(Asset).ToArray();
        checkpoint = Asset("Checkpoint");
        cars = Enumerable.Range(0, CarNames.Length).Select(MakeCar).ToArray();
    }

    // A car as the car package sets one up: body parts, wheel colliders and wheel models.
    static Transform MakeCar(int index)
    {
        // Asset marks this object as the root of its tree, and Engine.IsAsset checks the root. So
        // every child made below counts as part of the asset, and the scripts on it are not woken
        // until the car is copied.
        GameObject car = Asset(CarNames[index]);
        // Each car is stronger and heavier than the one before: indices 0 to 2 get torque 300, 400
        // and 500 and mass 1100, 1250 and 1400.
        car.AddComponent<RCC_CarControllerV3>().engineTorque = 300 + 100 * index;
        car.AddComponent<Rigidbody>().mass = 1100 + 150 * index;
        car.AddComponent<RCC_CharacterController>();
        GameObject beams = Child(car, "Headlights");
        beams.SetActive(false);
        car.AddComponent<Headlight>().lights = new[] { beams };
        Child(Child(car, "Chassis"), "spoiler1").transform.localPosition = new Vector3(0, 1.1f, -2f);
        Child(car, "rollcage").AddComponent<MeshRenderer>().enabled = false;
        Child(car, "Driver");
        GameObject colliders = Child(car, "Wheel Colliders");
        GameObject models = Child(car, "Wheel Models");
        string[] wheels = { "FL", "FR", "RL", "RR" };
        for (int i = 0; i < wheels.Length; i++)
        {
            // Even indices are left wheels (x -0.8) and odd ones are right wheels (x 0.8); the
            // first two are front wheels (z 1.3). RR, index 3, sits at (0.8, 0.35, -1.2).
            // MoveBrakeDisc reads the sign of this x to choose which way a disc moves.
            Vector3 at = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.35f, i < 2 ? 1.3f : -1.2f);
            GameObject model = Child(models, wheels[i]);
            model.transform.localPosition = at;
            model.AddComponent<MeshRenderer>();
            // MoveBrakeDisc finds the discs by this exact name among the wheel model's children.
            Child(model, "BrakeDisc");
            GameObject collider = Child(colliders, "Wheel_" + wheels[i]);
            collider.transform.localPosition = at;
            collider.AddComponent<WheelCollider>().suspensionSpring = new JointSpring { spring = 35000, damper = 2500, targetPosition = 0.5f };
            collider.AddComponent<RCC_WheelCollider>().wheelModel = model.transform;
        }
        return car.transform;
    }

    static GameObject Asset(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>();
        // The object is flagged after its renderer is added. From then on, it and anything later
        // parented under it are skipped by scene objects, lookups, frames and scene unloads.
        Engine.MakeAsset(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static T Placeholder<T>(string name) where T : Component, new()
    {
        GameObject go = new GameObject(name);
        if (typeof(T) == typeof(Button)) go.AddComponent<Image>();
        return go.AddComponent<T>();
    }

    // Gives every empty UI field of a script a placeholder named after it: a canvas for the
    // "…Canvas" objects (switched off unless shown), a text for other objects.
    static void Fill(MonoBehaviour script, string shown)
    {
        foreach (FieldInfo f in script.GetType().GetFields())
        {
            if (f.GetValue(script) != null) continue;
            if (f.FieldType == typeof(GameObject))
            {
                // A field ending in "Canvas" gets a Canvas object, switched on only if it is the
                // one named by shown. Any other GameObject field gets a Text object, switched on.
                bool canvas = f.Name.EndsWith("Canvas");
                GameObject go = canvas ? Placeholder<Canvas>(f.Name).gameObject : Placeholder<Text>(f.Name).gameObject;
                go.SetActive(!canvas || f.Name == shown);
                f.SetValue(script, go);
            }
            else if (f.FieldType.Namespace == "UnityEngine.UI")
            {
                // Other UI types get a placeholder of the field's own type, made by calling
                // Placeholder through reflection. A type without a parameterless constructor
                // breaks the generic constraint, and MakeGenericMethod throws.
                f.SetValue(script, typeof(Scenes).GetMethod("Placeholder", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(f.FieldType).Invoke(null, new object[] { f.Name }));
            }
        }
    }

    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }
}
