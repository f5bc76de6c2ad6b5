// The level objects placed on the Runner's way between the cliff (x 70) and Star5 (x 150): a
// Clock (x 100, 8 up: a jump from about x 92 takes it; 10 more seconds for the countdown), an
// EffectTrigger (x 110) that switches on the effects Fountain (a Glow under it; rising 2 a
// second; its emission held back for its first frame, then replayed (CFX_ShurikenThreadFix); its
// looped emission, its Glow's and its rise stop after 1 s; switched off after 3 s) and Sparks
// (deactivated once its particles are gone; switched off after 2.5 s), a Lift (x 120-134, terrain whose top rises from
// the ground's 0 to 2 and back, waiting 1 s up and 1.25 s down, grinding; on a straight run it
// lifts the Runner), a Seesaw (x 140, 10 up) turning 30 degrees and back, and behind it all the
// Background, a 4x2 sprite sheet played at 8 cells a second, and the Clouds, scrolling along U.
using LanbeTra.Lanvaren;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        private static void BuildLevelObjects(Transform w)
        {
            GameObject clock = Engine.Inactive("Clock", w);
            clock.transform.position = new Vector3(100, 8, 0);
            TimeAddition addition = clock.AddComponent<TimeAddition>();
            addition.additionalTime = 10;
            addition.disappearingDelay = 0.3f;
            addition.addTimeSprite = clock.AddComponent<SpriteRenderer>();
            addition.addTImeCollider = clock.AddComponent<CircleCollider2D>();
            addition.addTImeCollider.isTrigger = true;
            addition.addTImeCollider.radius = 0.75f;
            addition.addTimeSound = clock.AddComponent<AudioSource>();
            addition.addTimeSound.clip = Engine.Clip("clock", 0.5f);
            addition.addTimeSound.playOnAwake = false;
            clock.SetActive(true);

            BoxCollider2D trigger = Box("EffectTrigger", w, 0, new Vector2(110, 2), new Vector2(1, 4), 0);
            trigger.isTrigger = true;
            ToggleCFX3s toggle = trigger.gameObject.AddComponent<ToggleCFX3s>();
            GameObject fountain = Engine.Inactive("Fountain", w);
            fountain.transform.position = new Vector3(112, 2, 0);
            fountain.AddComponent<ParticleSystem>().duration = 10;
            GameObject glow = Engine.Inactive("Glow", fountain.transform);
            glow.AddComponent<ParticleSystem>().duration = 10;
            glow.SetActive(true);
            fountain.AddComponent<CFX3_AutoStopLoopedEffect>().effectDuration = 1;
            fountain.AddComponent<CFX_ShurikenThreadFix>();
            CFX3_Demo_Translate rise = fountain.AddComponent<CFX3_Demo_Translate>();
            rise.rotation = Vector3.zero;
            rise.axis = Vector3.up;
            rise.speed = 2;
            GameObject sparks = Engine.Inactive("Sparks", w);
            sparks.transform.position = new Vector3(112, 4, 0);
            sparks.AddComponent<ParticleSystem>().duration = 0.5f;
            sparks.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
            toggle.toggableObjects = new[] { fountain, sparks };
            toggle.objectTimes = new[] { 3f, 2.5f };
            toggle.toggableObjectsLength = 2;

            MovingTerrain lift = Moving("Lift", w, new Vector2(127, -1), new Vector2(14, 2));
            lift.playSound = true;
            lift.grindingSound = Engine.Clip("grinding", 2);
            lift.waitForTrigger = false;
            lift.translating = true;
            lift.translateOnce = false;
            lift.nodes = new[] { Point("LiftDown", w, 127, -1), Point("LiftUp", w, 127, 1) };
            lift.stopTimers = new[] { 1f, 1.25f };
            lift.translationVelocities = new[] { 2f };
            lift.gameObject.SetActive(true);

            MovingTerrain seesaw = Moving("Seesaw", w, new Vector2(140, 10), new Vector2(8, 0.5f));
            seesaw.waitForTrigger = false;
            seesaw.rotating = true;
            seesaw.rotationAngle = 30;
            seesaw.rotationSpeedA = 45;
            seesaw.rotationSpeedB = -45;
            seesaw.waitAtA = 0.5f;
            seesaw.waitAtB = 0.5f;
            seesaw.gameObject.SetActive(true);

            UtilityTextureAnimator sheet = Background("Background", w, 20);
            sheet.isScrolling = false;
            sheet.spriteFPS = 8;
            sheet.spriteColumns = 4;
            sheet.spriteLines = 2;
            sheet.gameObject.SetActive(true);
            UtilityTextureAnimator clouds = Background("Clouds", w, 19);
            clouds.isSpriting = false;
            clouds.scrollSpeed = 0.1f;
            clouds.gameObject.SetActive(true);
        }

        /// <summary>A terrain box (layer 20) with MovingTerrain, still to be set and activated.</summary>
        private static MovingTerrain Moving(string name, Transform parent, Vector2 center, Vector2 size)
        {
            GameObject go = Engine.Inactive(name, parent);
            go.layer = 20;
            go.transform.position = center;
            go.AddComponent<BoxCollider2D>().size = size;
            return go.AddComponent<MovingTerrain>();
        }

        /// <summary>A quad behind the level with its own material and the texture animator, still to be set and activated.</summary>
        private static UtilityTextureAnimator Background(string name, Transform parent, float z)
        {
            GameObject go = Engine.Inactive(name, parent);
            go.transform.position = new Vector3(100, 10, z);
            go.AddComponent<MeshRenderer>().sharedMaterial = Engine.Material(name);
            UtilityTextureAnimator animator = go.AddComponent<UtilityTextureAnimator>();
            animator.duplicateMaterial = true;
            return animator;
        }
    }
}
