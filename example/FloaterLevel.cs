// A Floater level (the levels of wheels 4 and 8): a cave under water, rock walls on layers 20-22
// around it (top y 22, bottom y -22, left x -30, right x 320). The swimmer (layer 8) starts at
// 0,0 heading right, thrusting on its own; a touch on a screen half turns it. To the right:
// Star1 and Star2, a WaterCurrent (layer 19) from x 30 to 180 pushing right, Star3 behind it and
// the LevelEnd at x 300. Turned up: an AirBubble (layer 18) at 8,8; turned down: a Jellyfish
// (layer 23) at 8,-8; turned back: the DeathZone (layer 13) at x -20. The GameCamera follows.
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.Floater;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildFloater(int level)
        {
            GameObject world = Engine.Inactive("FloaterLevel", null);
            Transform w = world.transform;
            world.AddComponent<PropertyCenter>();
            world.AddComponent<InputReader>();

            Box("RockTop", w, 20, new Vector2(145, 23), new Vector2(350, 2), 0);
            Box("RockBottom", w, 21, new Vector2(145, -23), new Vector2(350, 2), 0);
            Box("RockLeft", w, 20, new Vector2(-31, 0), new Vector2(2, 44), 0);
            Box("RockRight", w, 22, new Vector2(321, 0), new Vector2(2, 44), 0);
            Box("DeathZone", w, 13, new Vector2(-20, 0), new Vector2(2, 44), 0).isTrigger = true;
            BoxCollider2D current = Box("WaterCurrent", w, 19, new Vector2(105, 0), new Vector2(150, 16), 0);
            current.isTrigger = true;
            current.gameObject.AddComponent<WaterCurrentControl>().accelerationWaterCurrent = 60;
            Round<AirBubbleControl>("AirBubble", w, 18, new Vector2(8, 8));
            Round<JellyfishBouncerControl>("Jellyfish", w, 23, new Vector2(8, -8));

            float[] starsX = { 10, 20, 240 };
            for (int i = 0; i < starsX.Length; i++)
            {
                StarControl star = Round<StarControl>("Star" + (i + 1), w, 0, new Vector2(starsX[i], 0));
                star.points = 10;
                star.disappearingDelay = 0.3f;
                star.collectiblesNeeded = 2;
            }
            LevelEndCollectible end = Round<LevelEndCollectible>("LevelEnd", w, 0, new Vector2(300, 0));
            end.points = 15;
            end.disappearingDelay = 1f;
            end.levelEndSize = LevelEndCollectible.Size.Big;

            BuildLevelFeedback(w);

            BuildSwimmer(w);
            GameObject cam = Engine.Inactive("GameCamera", w);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -100);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraGameControl>();
            cam.SetActive(true);
            world.SetActive(true);
        }

        /// <summary>The swimmer (layer 8): its collider, eight test points, visuals, particles and sounds.</summary>
        private static void BuildSwimmer(Transform w)
        {
            GameObject go = Engine.Inactive("Swimmer", w);
            go.layer = 8;
            go.AddComponent<CircleCollider2D>().radius = 1.5f;
            WorldPhysics physics = go.AddComponent<WorldPhysics>();
            Transform[] points = new Transform[8];
            for (int i = 0; i < 8; i++)
            {
                GameObject point = Engine.Inactive("TestPoint" + (i * 45).ToString("000"), go.transform);
                point.transform.localPosition = Quaternion.Euler(0, 0, -i * 45) * Vector3.up;
                point.SetActive(true);
                points[i] = point.transform;
            }
            physics.testPoint000_trans = points[0];
            physics.testPoint045_trans = points[1];
            physics.testPoint090_trans = points[2];
            physics.testPoint135_trans = points[3];
            physics.testPoint180_trans = points[4];
            physics.testPoint225_trans = points[5];
            physics.testPoint270_trans = points[6];
            physics.testPoint315_trans = points[7];

            CharacterSoundInterface sound = go.AddComponent<CharacterSoundInterface>();
            sound.loopSound = Engine.Clip("fartloop", 1f);
            sound.shortSounds = new[] { Engine.Clip("fart1", 0.3f), Engine.Clip("fart2", 0.3f) };
            sound.bounceOffWalls = Sound("BounceSound", go.transform, "bounce", 0.5f);
            sound.enterWaterCurrent = Sound("CurrentSound", go.transform, "current", 0.5f);

            CharacterControl swimmer = go.AddComponent<CharacterControl>();
            GameObject visuals = Engine.Inactive("FloaterVisuals", go.transform);
            visuals.AddComponent<SpriteRenderer>();
            swimmer._visuals_animator = visuals.AddComponent<Animator>();
            swimmer.avatarVisuals_trans = visuals.transform;
            visuals.SetActive(true);
            GameObject particles = Engine.Inactive("FartParticles", go.transform);
            swimmer.particleEmitter = particles.AddComponent<ParticleSystem>();
            swimmer.particleEmitter.duration = 3600;
            particles.SetActive(true);
            // Heading right: the swimmer thrusts along its down side (-up).
            go.transform.rotation = Quaternion.Euler(0, 0, 90);
            go.SetActive(true);
        }

        /// <summary>A round trigger with a sprite on the layer, and its script, its fields still to be set.</summary>
        private static T Round<T>(string name, Transform parent, int layer, Vector2 position) where T : Component
        {
            GameObject go = Engine.Inactive(name, parent);
            go.layer = layer;
            go.transform.position = position;
            go.AddComponent<SpriteRenderer>();
            CircleCollider2D body = go.AddComponent<CircleCollider2D>();
            body.radius = 1.5f;
            body.isTrigger = true;
            T script = go.AddComponent<T>();
            go.SetActive(true);
            return script;
        }
    }
}
