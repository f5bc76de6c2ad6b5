// A Jumper level (the levels of wheels 2, 6 and 10): the ground's top is y 0 and the ball (layer 8,
// radius 2.7) drops in at x 0 onto the Ground (layer 20), by the first RespawnFlag. To
// the left: the HoneyPlatform (layer 27, top y 4, x -30 to -20) and the LeftWall (layer 21) at x -45.
// To the right: Star1 and Star2 on the way up to the MovingCannon, which carries a caught ball from
// NodeA (16, 10) to NodeB (26, 16) and fires it up and to the right through Star3 into the
// RotatingCannon at (48, 30), which swings between 60 degrees right and 30 degrees left of up;
// fired at about 20 degrees right of up, the ball flies through Star4 and Star5 to the LevelEnd at
// (64, 59). Below them the DeathZone (layer 13) at x 36 to 44, and the RightWall (layer 22, not
// stickable) at x 90. The GameCamera looks on from 85 units in front; ForceVisualization draws the
// arrow and the prediction's nodes; the ball's sounds are its CharacterSoundInterface.
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.Jumper;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildJumper(int level)
        {
            GameObject world = Engine.Inactive("JumperLevel", null);
            Transform w = world.transform;
            PropertyCenter properties = world.AddComponent<PropertyCenter>();
            properties.jumpDuration = 0.25f;
            properties.jumpThreshold = 6;
            properties.framesBeforeHitSomething = 15;
            properties.bounceMultiplier = 0.4f;
            properties.maxJumpSpeed = 40;
            properties.characterMaxFallSpeed = 30;
            properties.gravityMultiplier = 2;
            properties.minVelocityRelation = 10;
            properties.maxVelocityRelation = 40;
            properties.showArrow = true;
            properties.showMaterial = true;
            properties.showPrediction = true;
            properties.predictionLength = 12;
            properties.predictionPointsInterval = 2;
            properties.maxFramesWithoutCollision = 200;
            world.AddComponent<InputReader>();

            Box("Ground", w, 20, new Vector2(22, -2), new Vector2(140, 4), 0);
            Box("LeftWall", w, 21, new Vector2(-47, 30), new Vector2(4, 64), 0);
            Box("RightWall", w, 22, new Vector2(92, 30), new Vector2(4, 64), 0);
            Box("HoneyPlatform", w, 27, new Vector2(-25, 2), new Vector2(10, 4), 0);
            Box("DeathZone", w, 13, new Vector2(40, 1), new Vector2(8, 2), 0);

            Vector2[] stars = { new Vector2(4, 7), new Vector2(9, 11), new Vector2(34, 24), new Vector2(52.8f, 43), new Vector2(58.5f, 55) };
            for (int i = 0; i < stars.Length; i++)
            {
                StarControl star = Collectible<StarControl>("Star" + (i + 1), w, stars[i]);
                star.points = 10;
                star.disappearingDelay = 0.3f;
                star.collectiblesNeeded = 2;
            }
            LevelEndCollectible end = Collectible<LevelEndCollectible>("LevelEnd", w, new Vector2(64, 59));
            end.points = 15;
            end.disappearingDelay = 1f;
            end.levelEndSize = LevelEndCollectible.Size.Big;
            Flag("RespawnFlag1", w, 0, true);

            BuildLevelFeedback(w);
            Cannon moving = BuildCannon("MovingCannon", w, new Vector2(16, 10), -45, new Vector3(30, 22, -110), new Vector2(42, 34));
            moving.translating = true;
            moving.waitForTriggerToTranslate = true;
            moving.nodes = new[] { Point("NodeA", w, 16, 10), Point("NodeB", w, 26, 16) };
            moving.translationVelocity = 5;
            moving.gameObject.SetActive(true);
            Cannon rotating = BuildCannon("RotatingCannon", w, new Vector2(48, 30), -60, new Vector3(48, 30, -100), new Vector2(48, 30));
            rotating.cannonForce = 110;
            rotating.rotating = true;
            rotating.oscillateRotation = true;
            rotating.rotationAngle = 90;
            rotating.rotationSpeed = 45;
            rotating.gameObject.SetActive(true);

            GameObject visualization = Engine.Inactive("ForceVisualization", w);
            visualization.AddComponent<ForceVisualization>();
            visualization.AddComponent<BehaviourPrediction>();
            visualization.SetActive(true);
            BuildJumperAvatar(w);
            GameObject cam = Engine.Inactive("GameCamera", w);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 10, -85);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraGameControl>();
            cam.SetActive(true);
            world.SetActive(true);
        }

        /// <summary>The ball: its physics, sounds and control; under it the collider and the sprite with its animator.</summary>
        private static void BuildJumperAvatar(Transform w)
        {
            GameObject go = Engine.Inactive("Jumper", w);
            go.AddComponent<WorldPhysics>();
            CharacterSoundInterface sound = go.AddComponent<CharacterSoundInterface>();
            sound.compression = go.GetComponent<AudioSource>();
            sound.landBounceOff = go.AddComponent<AudioSource>();
            sound.landBounceOff.clip = Engine.Clip("bounce", 0.3f);
            sound.landHoney = go.AddComponent<AudioSource>();
            sound.landHoney.clip = Engine.Clip("honey", 0.5f);
            sound.landBounceOff.playOnAwake = sound.landHoney.playOnAwake = false;
            sound.compressionShrinking = Engine.Clip("shrink", 0.3f);
            sound.compressionHolding = Engine.Clip("hold", 1f);
            sound.compressionLetGo = Engine.Clip("letgo", 0.3f);

            CharacterControl ball = go.AddComponent<CharacterControl>();
            GameObject visuals = Engine.Inactive("JumperVisuals", go.transform);
            visuals.layer = 8;
            visuals.AddComponent<CircleCollider2D>().radius = 2.7f;
            ball.visualsTrans = visuals.transform;
            GameObject sprite = Engine.Inactive("JumperSprite", visuals.transform);
            sprite.AddComponent<SpriteRenderer>();
            ball.visualsAnimator = sprite.AddComponent<Animator>();
            ball.spriteHolder = sprite.transform;
            sprite.SetActive(true);
            visuals.SetActive(true);
            go.transform.position = new Vector3(0, 8, 0);
            go.SetActive(true);
        }

        /// <summary>
        /// A cannon (a trigger on the default layer) turned by the angle, with its view, the point
        /// whose passing gives the camera back to the ball, its sounds and its firing effect; still
        /// inactive, its motion to be set.
        /// </summary>
        private static Cannon BuildCannon(string name, Transform w, Vector2 position, float angle, Vector3 view, Vector2 toggle)
        {
            GameObject go = Engine.Inactive(name, w);
            go.transform.position = position;
            go.transform.rotation = Quaternion.Euler(0, 0, angle);
            CircleCollider2D trigger = go.AddComponent<CircleCollider2D>();
            trigger.radius = 3;
            trigger.isTrigger = true;
            go.AddComponent<SpriteRenderer>();
            Cannon cannon = go.AddComponent<Cannon>();
            cannon.camPos = view;
            cannon.toggleFocus = Point(name + "Toggle", w, toggle.x, toggle.y).gameObject;
            cannon.soundObject = Engine.Inactive(name + "Sound", go.transform);
            cannon.soundObject.AddComponent<AudioSource>();
            cannon.soundObject.SetActive(true);
            cannon.cannonLoading = Engine.Clip("cannonload", 0.5f);
            cannon.cannonMoving = Engine.Clip("cannonmove", 1f);
            cannon.cannonfiring = Engine.Clip("cannonfire", 0.5f);
            cannon.cannonMisfiring = Engine.Clip("cannonmisfire", 0.5f);
            GameObject pfx = Engine.Inactive(name + "Smoke", go.transform);
            pfx.transform.localPosition = Vector3.zero;
            pfx.AddComponent<ParticleSystem>().duration = 0.5f;
            cannon.pfxObject = pfx;
            cannon.nodes = new Transform[0];
            return cannon;
        }
    }
}
