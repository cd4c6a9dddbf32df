/*
 * Builds the menu and the first level as object trees in code and returns each scene's root, which
 * Game.Run switches on. Components are attached by Add, and Set then writes the name and value
 * pairs into fields through reflection. Each name must therefore match a field of the script, or
 * of one of its base types, exactly. The tree, spawner and icon builders keep the child order and
 * the fields that Game.Screen reads.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The menu and the level, laid out as the editor would: every field is set before Awake (the scene
/// is built under an inactive root, then activated) and prefabs stay under an inactive holder.
/// </summary>
public static class Scenes
{
    public static GameObject Menu()
    {
        var root = Make("Menu", null);
        var prefabs = Make("Prefabs", root);
        prefabs.SetActive(false);
        var audio = Make("BackgroundAudio", prefabs);
        Add<AudioSource>(audio, "clip", Clip("menu-theme", 600), "playOnAwake", true);
        Add<AudioBackgroundKeeper>(audio);
        Add<MainMenuManager>(Make("MainMenuManager", root), "audioBackground", audio);
        var play = Make("Play", root);
        Add<Text>(play, "text", "Gioca");
        var click = Clip("click", 0.2f);
        // The listener asks Singleton for the keeper when the button is clicked, not when the
        // scene is built, so it reaches whichever AudioBackgroundKeeper the lookup finds at that
        // moment.
        Add<Button>(play).onClick.AddListener(() => Singleton<AudioBackgroundKeeper>.Instance.PlayOneShot(click));
        return root;
    }

    public static GameObject Level()
    {
        var root = Make("Livello 1", null);

        // The UI comes first: UIManager's Start must run before WaveManager's and PlayerController's.
        var canvas = Make("Canvas", root);
        var hud = Make("HUD", canvas);
        // The five labels start empty and are passed to UIManager by index below, so this order
        // and the names in that Add call must agree.
        var texts = new[] { "LevelText", "Resources", "ResourceChange", "Trees", "Waves" }.Select(n => Label(n, hud)).ToArray();
        var banner = Make("WaveBanner", hud);
        var bar = Make("AbilityBar", hud);
        Add<OnPauseDisable>(bar);
        var icons = new[] { Icon("Thorns", bar), Icon("Armageddon", bar) };
        var pausePanel = Make("PausePanel", hud);
        pausePanel.SetActive(false);
        Add<OnResumeDisable>(Label("Hint", hud, "Esc: pausa").gameObject);
        var gameOver = Make("GameOver", canvas);
        Add<GameOverBehaviour>(gameOver);
        // Each panel is child 0 of its holder and starts hidden. The holders stay active with
        // their behaviours, and Game.Screen reads child 0 to report the panel.
        Make("GameOverPanel", gameOver).SetActive(false);
        var victory = Make("Victory", canvas);
        Add<VictoryBehaviour>(victory);
        Make("VictoryPanel", victory).SetActive(false);
        Add<UIManager>(canvas, "LevelName", "Livello 1", "LevelText", texts[0], "resourcesText", texts[1],
            "resourrceChangeShowPoint", texts[2], "treesText", texts[3], "wavesText", texts[4],
            "waveChangedText", Label("WaveBannerText", banner), "pausePanel", pausePanel, "abilityImages", icons, "blur", 128);
        Add<EventSystem>(Make("EventSystem", root));

        var camera = Make("Main Camera", root);
        // The tag lets Camera.main return this camera; Game.Screen reads its first child, Blur,
        // along with its yaw and field of view.
        camera.tag = "MainCamera";
        Add<Camera>(camera);
        Add<CameraControl>(camera, "rotationSpeed", 0.1f, "numberOfCameraRotation", 4);
        Look(Make("Blur", camera));

        var prefabs = Make("Prefabs", root);
        prefabs.SetActive(false);
        var heart = Make("Heart", prefabs);
        Look(heart);
        // Template tree for planting: hp 40, 2 hearts, secondsForDrop 4 and quantity 5.
        var tree = Tree("Tree", prefabs, heart, false, 40, 2, 4, 5);

        var goblin = Make("Goblin", prefabs);
        Add<SphereCollider>(goblin, "radius", 1);
        Add<Rigidbody>(goblin, "useGravity", false);
        Look(Make("Mesh", goblin)).material.mainTexture = new Texture { name = "goblin" };
        var deathSound = Make("DeathSound", goblin);
        Add<AudioSource>(deathSound, "clip", Clip("goblin-death", 1));
        Add<SoundKeeper>(deathSound);
        // The sensor sits 2 units along z from the goblin, because the goblin is at the origin and
        // Make uses world positions.
        var sensor = Make("Sensor", goblin, 0, 0, 2);
        Add<SphereCollider>(sensor, "radius", 1, "isTrigger", true);
        Add<SimilarsCollisionHandler>(sensor);
        Add<EnemyPathFollowning>(goblin, "speed", 8, "minDistance", 10);
        // hp 20, and a hit of 10 damage after each second of unpaused time, as Hit.DamageOverTime
        // counts it.
        Add<EnemyBehaviour>(goblin, "hpMax", 20, "hit", new Hit { damage = 10, secondsBetweenHits = 1 },
            "deathParticle", Particle("GoblinDeath", prefabs), "gotHitParticle", Particle("GoblinHit", prefabs),
            "damageTexture", new Texture { name = "goblin-hit" });

        var rootParticle = Make("Root", prefabs);
        Add<RootParticle>(rootParticle, "rootMat", new[] { new Material { name = "root-a" }, new Material { name = "root-b" } });
        Particle("RootsA", rootParticle);
        Particle("RootsB", rootParticle);
        var armageddon = Make("Armageddon", prefabs);
        Add<SphereCollider>(armageddon, "radius", 3, "isTrigger", true);
        Add<ReversePathFollowing>(armageddon, "speed", 20, "minDistance", 10, "rootTimeSeparation", 0.25f, "particle", rootParticle);

        var spawners = Make("Spawners", root);
        // North walks three points from z 80 to the origin and holds two groups: two goblins after
        // a delay of 1, then one goblin after 2. East walks from x 80 with one goblin after 3.
        MakeSpawner("North", spawners, new[] { new Vector3(0, 0, 80), new Vector3(0, 0, 40), Vector3.zero }, Group(1, goblin, goblin), Group(2, goblin));
        MakeSpawner("East", spawners, new[] { new Vector3(80, 0, 0), Vector3.zero }, Group(3, goblin));

        var manager = Make("GameManager", root);
        // The level opens with actualResources 20 and maxResources 100, against the treeCost of 10
        // and the spell costs of 5 and 40 set below.
        Add<GameManager>(manager, "maxTrees", 3, "maxResources", 100, "actualResources", 20);
        Add<WaveManager>(manager);
        var player = Make("Player", manager);
        Look(player);
        Add<AudioSource>(player);
        Add<InputController>(player);
        Add<PlayerController>(player, "tree", tree, "treeSpawnPrefab", Particle("TreeSpawning", prefabs),
            "treeSpawning", Clip("tree-spawning", 1), "treeSpawned", Clip("tree-spawned", 1), "timeToPlantTree", 1, "treeCost", 10, "spawners", spawners,
            "abilities", new[] { Spell("Thorns", 8, 5, 1, 10, Particle("ThornsEffect", prefabs), false), Spell("Armageddon", 0, 40, 3, 0, armageddon, true) });

        // The cherry is built in the scene itself, not as a template: hp 100, 4 hearts,
        // secondsForDrop 5 and quantity 10.
        Tree("Cherry", root, heart, true, 100, 4, 5, 10);
        var ground = Make("Ground", root, 0, -0.5f, 0);
        ground.layer = 9;
        // A box 400 by 400 and 1 thick, centred at y -0.5, so its top face is at y 0; layer 9 is
        // shared with the planting spots.
        Add<BoxCollider>(ground, "size", new Vector3(400, 1, 400));
        foreach (var x in new[] { 10, -10 })
        {
            var spot = Make("TreeSpawn", root, x, 0, 10);
            spot.tag = "TreeSpawn";
            spot.layer = 9;
            Add<BoxCollider>(spot, "size", new Vector3(4, 1, 4));
            // The hologram repeats the spot's coordinates so that it sits on the spot. Its
            // renderer starts disabled, and Game.Screen reports it only once enabled.
            var hologram = Make("Hologram", spot, x, 0, 10);
            Look(hologram).enabled = false;
            Add<HologramTree>(hologram, "canPlaceTree", new Color(0, 1, 0), "cantPlaceTree", Color.red);
        }
        return root;
    }

    // Spotlight, heart bar, resource and its spawn point are the tree's children 0 to 3.
    static GameObject Tree(string name, GameObject parent, GameObject heart, bool cherry, int hp, int hearts, float secondsForDrop, int quantity)
    {
        var tree = Make(name, parent);
        tree.tag = "Tree";
        Add<SphereCollider>(tree, "radius", 2, "isTrigger", true);
        Add<AudioSource>(tree);
        var spotlight = Make("Spotlight", tree);
        Look(spotlight);
        var bar = Make("HeartBar", tree, 0, 5, 0);
        Add<LifeBar>(bar);
        var resource = Make("Resource", tree, 0, 3, 0);
        Look(resource);
        var point = Make("ResourcePoint", tree, 0, 3, 0);
        object[] fields = { "hpMax", hp, "numHeart", hearts, "heart", heart, "heartBar", bar, "spotlight", spotlight, "spotligtDuration", 1,
            "spotlightcolorOnGotHit", Color.red, "deathParticle", Particle("TreeDeath", parent), "hitParticle", Particle("TreeHit", parent), "getDamageSFX", Clip("tree-hit", 0.5f) };
        if (cherry)
            Add<CherryBehaviour>(tree, fields);
        else
            Add<TreeBehaviour>(tree, fields);
        Add<Drop>(tree, "resourceSpawnPoint", point, "resourceToShow", resource, "drop", new DropData
        {
            secondsForDrop = secondsForDrop, quantity = quantity, resourcesReadySFX = Clip("resource-ready", 0.5f),
            resourcePickedUpSFX = Clip("resource-picked-up", 0.5f), spawnedParticle = Particle("ResourcePicked", parent),
        });
        return tree;
    }

    // Enemies start at the path's first point, facing along the path.
    static void MakeSpawner(string name, GameObject parent, Vector3[] points, params EnemyGroupArrayElement[] groups)
    {
        var spawner = Make(name, parent);
        var path = Make("Path", spawner);
        // Each point becomes a child named Point0, Point1 and so on under Path, at its given world
        // position and in walking order.
        var pathPoints = points.Select((p, i) => Make("Point" + i, path, p.x, p.y, p.z).transform).ToList();
        // At least two points are needed. North's first point looks along (0, 0, -40), a yaw of
        // 180 degrees, and East's along (-80, 0, 0), a yaw of -90.
        pathPoints[0].rotation = Quaternion.LookRotation(points[1] - points[0]);
        Add<PathEditor>(path, "pathPoints", pathPoints);
        Add<Spawner>(spawner, "enemiesToSpawn", groups);
    }

    /// <summary>
    /// Every group spawns its enemies 1 s apart.
    /// </summary>
    static EnemyGroupArrayElement Group(float delay, params GameObject[] enemies) =>
        new EnemyGroupArrayElement { delay = delay, group = new EnemyGroup { enemies = enemies, secondsBetweenSpawns = 1 } };

    static PlayerSpell Spell(string name, float range, int cost, float cooldown, int damage, GameObject effect, bool final)
    {
        var spell = ScriptableObject.CreateInstance<PlayerSpell>();
        return Set(spell, "name", name, "range", range, "cost", cost, "cooldown", cooldown, "damage", damage,
            "particleEffect", effect, "spellSFX", Clip(name.ToLower(), 1), "isFinalSpell", final);
    }

    static Image Icon(string name, GameObject bar)
    {
        var icon = Make(name, bar);
        // The Image is returned for UIManager's abilityImages; Game.Screen reads the Button's
        // interactable flag and the Image material's _Threshold.
        var image = Add<Image>(icon);
        Add<Button>(icon);
        Add<AbilityShaderManager>(icon, "greyTexture", new Texture { name = "grey" }, "colorTexture", new Texture { name = name },
            "matDef", new Material { name = "ability" });
        return image;
    }

    /// <summary>
    /// Labels default to empty text, which Game.Screen leaves out.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "") => Add<Text>(Make(name, parent), "text", text);

    static GameObject Particle(string name, GameObject parent)
    {
        var particle = Make(name, parent);
        Add<ParticleSystem>(particle);
        Add<ParticleSystemRenderer>(particle);
        return particle;
    }

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    static Renderer Look(GameObject go)
    {
        var renderer = go.AddComponent<Renderer>();
        renderer.material = new Material { name = go.name };
        return renderer;
    }

    // A root starts inactive; a child is placed under its parent before it gets any component.
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent == null)
            go.SetActive(false);
        else
            go.transform.parent = parent.transform;
        // The position is set after parenting, so it is a world position: a child made without
        // coordinates sits at the world origin, not on its parent.
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(GameObject go, params object[] fields) where T : Component, new() => Set(go.AddComponent<T>(), fields);

    // Sets fields by name, public or serialized, as a scene file does.
    static T Set<T>(T target, params object[] fields)
    {
        // Arguments come as name and value pairs; an odd count fails on fields[i + 1] with
        // IndexOutOfRangeException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo field = null;
            // The lookup starts at the runtime type and climbs through the base types, so private
            // fields declared on a base class are found. A name missing from the whole chain ends
            // with type null and a NullReferenceException.
            for (var type = target.GetType(); field == null; type = type.BaseType)
                field = type.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var value = fields[i + 1];
            // Primitive fields get the value converted, so an int literal such as 8 fills a float
            // field as 8f. Any other field needs a value of a matching type already, or SetValue
            // throws ArgumentException.
            field.SetValue(target, field.FieldType.IsPrimitive ? Convert.ChangeType(value, field.FieldType) : value);
        }
        return target;
    }
}
