// A Runner level (the levels of wheels 1, 5 and 9): the ground's top is y 0 and the Runner starts
// at x 0 running right. To the right, the way to the end: Star1..Star5 (10 points each, 50 in
// all), a SpeedZone (layer 26) at x 16-24, a Slope of 20 degrees from x 35 up to a Platform that
// ends in a cliff at x 70, and the LevelEnd at x 200. To the left, reached by a swipe: the second
// RespawnFlag, a LowCeiling (x -30 to -18, 1.8 above the ground: a wall unless the Runner slides
// under it), a HighCeiling (x -70 to -40, 14 up: a jump under it flips the Runner onto it) and the
// DeathZone (layer 13) at x -85. In the levels of wheels 5 and 9 the left holds instead a
// SlimeZone (layer 26: half speed) at x -20 to -12, the ShiftZoneA (layer 17: terrain A) at x -32,
// the ShiftZoneToggle (layer 15: A to both and back) 5 to 13 up at x -44 to -36, which only a jump
// reaches, the Bridge (x -70 to -46, terrain B only, layer 21) with the ShiftZoneB (layer 16: B
// while inside) over it, and far below the SpaceDeath (layer 11). Terrain is on layer 20, the
// Runner on layer 8; the GameCamera follows the focus points the Runner carries; an Ambient sound
// plays.
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.Runner;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildRunner(int level)
        {
            GameObject world = Engine.Inactive("RunnerLevel", null);
            Transform w = world.transform;
            world.AddComponent<PropertyCenter>();
            world.AddComponent<InputReader>();

            bool branches = level > 8;
            Box("Ground", w, 20, new Vector2(branches ? 87 : 60, -1), new Vector2(branches ? 266 : 320, 2), 0);
            Box("Slope", w, 20, new Vector2(44.739f, 2.48f), new Vector2(20, 2), 20);
            Box("Platform", w, 20, new Vector2(61.897f, 3.42f), new Vector2(16.206f, 6.84f), 0);
            if (branches) { BuildRunnerBranches(w); }
            else
            {
                Box("LowCeiling", w, 20, new Vector2(-24, 2.9f), new Vector2(12, 2.2f), 0);
                Box("HighCeiling", w, 20, new Vector2(-55, 15), new Vector2(30, 2), 0);
                Box("DeathZone", w, 13, new Vector2(-85, 1.5f), new Vector2(2, 3), 0).isTrigger = true;
            }
            BoxCollider2D zone = Box("SpeedZone", w, 26, new Vector2(20, 3), new Vector2(8, 6), 0);
            zone.isTrigger = true;
            zone.gameObject.AddComponent<SpeedZoneControl>();

            float[] starsX = { 6, 10, 28, 62, 150 };
            for (int i = 0; i < starsX.Length; i++)
            {
                StarControl star = Collectible<StarControl>("Star" + (i + 1), w, new Vector2(starsX[i], i == 3 ? 8.5f : 1.5f));
                star.points = 10;
                star.disappearingDelay = 0.3f;
                star.collectiblesNeeded = 2;
            }
            LevelEndCollectible end = Collectible<LevelEndCollectible>("LevelEnd", w, new Vector2(200, 2));
            end.points = 15;
            end.disappearingDelay = 1f;
            end.levelEndSize = LevelEndCollectible.Size.Big;
            Flag("RespawnFlag1", w, 0, true);
            Flag("RespawnFlag2", w, -6, false);

            BuildLevelFeedback(w);
            BuildLevelObjects(w);
            // 15 s: a straight run ends with about a second left; a turn back at the start runs out.
            TimeCounter.Instance.levelTime = 15;

            CharacterControl runner = BuildRunnerAvatar(w);
            BuildRunnerCamera(w, runner.transform);
            GameObject ambient = Engine.Inactive("Ambient", w);
            ambient.AddComponent<AudioSourceObject>();
            ambient.audio.clip = Engine.Clip("wind", 10);
            ambient.audio.loop = true;
            ambient.audio.playOnAwake = false;
            ambient.SetActive(true);
            world.SetActive(true);
        }

        /// <summary>
        /// The left of the start in the levels of wheels 5 and 9, in place of the ceilings and the
        /// death zone: the SlimeZone, the ShiftZoneA, the ShiftZoneToggle a jump reaches, the
        /// Bridge (terrain B only) with the ShiftZoneB over it, and the SpaceDeath below.
        /// </summary>
        private static void BuildRunnerBranches(Transform w)
        {
            Box("Bridge", w, 21, new Vector2(-58, -1), new Vector2(24, 2), 0);
            Box("GroundLeft", w, 20, new Vector2(-85, -1), new Vector2(30, 2), 0);
            BoxCollider2D slime = Box("SlimeZone", w, 26, new Vector2(-16, 3), new Vector2(8, 6), 0);
            slime.isTrigger = true;
            SpeedZoneControl slowing = slime.gameObject.AddComponent<SpeedZoneControl>();
            slowing.speedMultiplierLeft = 0.5f;
            slowing.speedMultiplierRight = 0.5f;
            Box("ShiftZoneA", w, 17, new Vector2(-32, 2), new Vector2(2, 4), 0).isTrigger = true;
            Box("ShiftZoneToggle", w, 15, new Vector2(-40, 9), new Vector2(8, 8), 0).isTrigger = true;
            Box("ShiftZoneB", w, 16, new Vector2(-63, 2), new Vector2(6, 4), 0).isTrigger = true;
            Box("SpaceDeath", w, 11, new Vector2(-60, -20), new Vector2(100, 4), 0).isTrigger = true;
        }

        /// <summary>A level's effects (FeedbackManager) and collect sounds.</summary>
        private static void BuildLevelFeedback(Transform w)
        {
            GameObject effects = Engine.Inactive("Effects", w);
            FeedbackManager feedback = effects.AddComponent<FeedbackManager>();
            // A death pauses the level and with it the effect's clock: the effect stays out until
            // its particles are gone and destroy themselves, and then destroys itself.
            feedback.deathZonePrefab = Effect("DeathEffect", true);
            feedback.deathZonePrefab.AddComponent<CFX_AutodestructWhenNoChildren>();
            feedback.deathZonePrefab.GetComponentsInChildren<ParticleSystem>(true)[0].gameObject.AddComponent<CFX_AutoDestructShuriken>();
            feedback.collectiblePrefab = Effect("StarEffect", true);
            feedback.clockPrefab = Effect("ClockEffect", true);
            feedback.timeOutPrefab = Effect("TimeOutEffect", true);
            effects.SetActive(true);
            GameObject collect = Engine.Inactive("CollectibleSounds", w);
            CollectibleSoundInterface sounds = collect.AddComponent<CollectibleSoundInterface>();
            for (int i = 0; i < 3; i++) { collect.AddComponent<AudioSource>(); }
            sounds.SND1 = Clips("collect", 1);
            sounds.SND2 = Clips("sparkle", 1);
            sounds.randomHappySounds = Clips("happy", 2);
            collect.SetActive(true);
        }

        /// <summary>The Runner (layer 8): its collider, test points, visuals, sound and effects.</summary>
        private static CharacterControl BuildRunnerAvatar(Transform w)
        {
            GameObject go = Engine.Inactive("Runner", w);
            go.layer = 8;
            go.transform.position = new Vector3(0, 1.25f, 0);
            BoxCollider2D body = go.AddComponent<BoxCollider2D>();
            body.size = new Vector2(1.6f, 3.3f);
            body.center = new Vector2(0, 0.3f);
            WorldPhysics physics = go.AddComponent<WorldPhysics>();
            physics.testPoint000_trans = Point("TestPoint000", go.transform, 0, 1);
            physics.testPoint045_trans = Point("TestPoint045", go.transform, 1, 1);
            physics.testPoint090_trans = Point("TestPoint090", go.transform, 1, 0);
            physics.testPoint135_trans = Point("TestPoint135", go.transform, 1, -1);
            physics.testPoint180_trans = Point("TestPoint180", go.transform, 0, -1);
            physics.testPoint225_trans = Point("TestPoint225", go.transform, -1, -1);
            physics.testPoint270_trans = Point("TestPoint270", go.transform, -1, 0);
            physics.testPoint315_trans = Point("TestPoint315", go.transform, -1, 1);
            // The wall test points sit at head height, the side ones under the centre: a slide
            // lowers all three together.
            physics.wallTestPointCenter_trans = Point("WallTestPointCenter", go.transform, 0, 1);
            physics.wallTestPoint090_trans = Point("WallTestPoint090", physics.wallTestPointCenter_trans, 1, 0);
            physics.wallTestPoint270_trans = Point("WallTestPoint270", physics.wallTestPointCenter_trans, -1, 0);

            CharacterSoundInterface sound = go.AddComponent<CharacterSoundInterface>();
            sound._audioSourceCharacter = go.GetComponent<AudioSource>();
            sound._audioSourceEnvironment = go.AddComponent<AudioSource>();
            sound.runNormals = Clips("step", 2);
            sound.runSlimes = Clips("slimestep", 2);
            sound.jumpOffs = Clips("jump", 1);
            sound.land = Engine.Clip("land", 0.2f);
            sound.changeDirection = Engine.Clip("turn", 0.2f);
            sound.floorSlidingNormalStart = Engine.Clip("slidestart", 0.3f);
            sound.floorSlidingNormalMiddle = Engine.Clip("slide", 1f);
            sound.floorSlidingNormalEnd = Engine.Clip("slideend", 0.3f);
            sound.enterSlime = Engine.Clip("slime", 0.5f);
            sound.enterSpeedZone = Engine.Clip("speedzone", 0.5f);

            CharacterControl runner = go.AddComponent<CharacterControl>();
            GameObject visuals = Engine.Inactive("RunnerVisuals", go.transform);
            visuals.AddComponent<SpriteRenderer>();
            runner._visuals_animator = visuals.AddComponent<Animator>();
            runner._visuals_trans = visuals.transform;
            visuals.SetActive(true);
            // Made (and awoken) like a pooled effect, then put away until a slide or a zone.
            runner.slidingPfx = Object.Instantiate(Effect("SlideEffect", false), Vector3.zero, Quaternion.identity).GetComponent<Feedback>();
            runner.slidingPfx.gameObject.SetActive(false);
            runner.speedZonePfx = Object.Instantiate(Effect("SpeedEffect", false), Vector3.zero, Quaternion.identity).GetComponent<Feedback>();
            runner.speedZonePfx.gameObject.SetActive(false);
            go.SetActive(true);
            return runner;
        }

        /// <summary>The perspective GameCamera behind the level, and the Runner's four focus points.</summary>
        private static void BuildRunnerCamera(Transform w, Transform runner)
        {
            GameObject go = Engine.Inactive("GameCamera", w);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(6, 1.25f, -40);
            go.AddComponent<Camera>();
            CameraGameControl control = go.AddComponent<CameraGameControl>();
            control.cameraFocus_FU_trans = Point("FocusForwardUp", runner, 6, 4);
            control.cameraFocus_BU_trans = Point("FocusBackUp", runner, -6, 4);
            control.cameraFocus_FD_trans = Point("FocusForwardDown", runner, 6, 0);
            control.cameraFocus_BD_trans = Point("FocusBackDown", runner, -6, 0);
            go.SetActive(true);
        }

        /// <summary>A box collider on the layer, turned by the angle (degrees).</summary>
        private static BoxCollider2D Box(string name, Transform parent, int layer, Vector2 center, Vector2 size, float angle)
        {
            GameObject go = Engine.Inactive(name, parent);
            go.layer = layer;
            go.transform.position = center;
            go.transform.rotation = Quaternion.Euler(0, 0, angle);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            go.SetActive(true);
            return box;
        }

        /// <summary>A trigger with a sprite and the collectible script, its fields still to be set.</summary>
        private static T Collectible<T>(string name, Transform parent, Vector2 position) where T : StarControl
        {
            GameObject go = Engine.Inactive(name, parent);
            go.transform.position = position;
            go.AddComponent<SpriteRenderer>();
            CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.radius = 0.75f;
            T item = go.AddComponent<T>();
            go.SetActive(true);
            return item;
        }

        private static void Flag(string name, Transform parent, float x, bool first)
        {
            GameObject go = Engine.Inactive(name, parent);
            go.transform.position = new Vector3(x, 2, 0);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1, 4);
            box.isTrigger = true;
            RespawnFlag flag = go.AddComponent<RespawnFlag>();
            flag._flag_animator = go.AddComponent<Animator>();
            flag.isFirstSpwnPoint = first;
            go.SetActive(true);
        }

        /// <summary>An effect prefab: a Feedback with a particle system under it; one that stops by itself or at EndFeedback.</summary>
        private static GameObject Effect(string name, bool instantStop)
        {
            GameObject go = Engine.Prefab(name);
            go.AddComponent<Feedback>().instantStop = instantStop;
            go.AddComponent<AudioSource>().clip = Engine.Clip(name, 0.5f);
            GameObject particles = Engine.Inactive("Particles", go.transform);
            particles.AddComponent<ParticleSystem>().duration = 0.5f;
            particles.SetActive(true);
            return go;
        }

        private static Transform Point(string name, Transform parent, float x, float y)
        {
            GameObject go = Engine.Inactive(name, parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.SetActive(true);
            return go.transform;
        }

        private static AudioClip[] Clips(string name, int count)
        {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++) { clips[i] = Engine.Clip(name + (i + 1), 0.3f); }
            return clips;
        }
    }
}
