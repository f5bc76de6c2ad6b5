// A Hopter level (the levels of wheels 3 and 7): the Floor's top is y 0, the Ceiling's bottom
// y 25, and the Flower (layer 8, a trigger circle of radius 2.8 that rests 2.6 above the floor)
// starts at x 0. Terrain (floor 20, ceiling 21, walls 22) is in pieces: WallLeft (x -5..-3) and
// WallRight (x 23..25) stand in the air at y 6..14, the Slope (20, 30 degrees, falling to the
// right) runs from (37, 6.2) down to the Floor, its low end (47.5, 0.2) on it. A Wind current
// (layer 19) blows up through x 12..16, y 3..15; a Leaf (layer 18) spins at (6, 7);
// Star1..Star5, the LevelEnd at x 57; the DeathZone (layer 13) lies below the floor's left end
// (x -32..-8, y -14..-10). The GameCamera follows the flower's focus points.
// The Android build takes the mouse as emulated touch (as its touches reach the mouse).
using LanbeTra.Lanvaren;
using LanbeTra.Lanvaren.Hopter;
using UnityEngine;
using UnityStandIn;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildHopter(int level)
        {
            GameObject world = Engine.Inactive("HopterLevel", null);
            Transform w = world.transform;
            world.AddComponent<PropertyCenter>();
            world.AddComponent<InputReader>().useMouseAsEmulatedTouch = Android;

            Box("Floor", w, 20, new Vector2(25, -1), new Vector2(70, 2), 0);
            Box("Ceiling", w, 21, new Vector2(25, 26), new Vector2(70, 2), 0);
            Box("WallLeft", w, 22, new Vector2(-4, 10), new Vector2(2, 8), 0);
            Box("WallRight", w, 22, new Vector2(24, 10), new Vector2(2, 8), 0);
            Box("Slope", w, 20, new Vector2(42, 2.77f), new Vector2(12, 1), -30);
            Box("DeathZone", w, 13, new Vector2(-20, -12), new Vector2(24, 4), 0).isTrigger = true;
            BoxCollider2D wind = Box("Wind", w, 19, new Vector2(14, 9), new Vector2(12, 4), 90);
            wind.isTrigger = true;
            wind.gameObject.AddComponent<WindCurrentControl>().accelerationWind = 10;

            GameObject leaf = Engine.Inactive("Leaf", w);
            leaf.layer = 18;
            leaf.transform.position = new Vector3(6, 7, 0);
            leaf.AddComponent<CircleCollider2D>().isTrigger = true;
            leaf.GetComponent<CircleCollider2D>().radius = 0.5f;
            FlowerLeafControl leafControl = leaf.AddComponent<FlowerLeafControl>();
            leafControl.leafRotate_trans = Point("LeafMesh", leaf.transform, 0, 0);
            leafControl.leafRenderer = leafControl.leafRotate_trans.gameObject.AddComponent<MeshRenderer>();
            leaf.SetActive(true);

            Vector2[] stars = { new Vector2(8, 3.5f), new Vector2(14, 18), new Vector2(30, 4), new Vector2(42, 18), new Vector2(52, 4) };
            for (int i = 0; i < stars.Length; i++)
            {
                StarControl star = Collectible<StarControl>("Star" + (i + 1), w, stars[i]);
                star.points = 10;
                star.disappearingDelay = 0.3f;
                star.collectiblesNeeded = 2;
            }
            LevelEndCollectible end = Collectible<LevelEndCollectible>("LevelEnd", w, new Vector2(57, 3));
            end.points = 15;
            end.disappearingDelay = 1f;
            end.levelEndSize = LevelEndCollectible.Size.Big;
            BuildLevelFeedback(w);

            CharacterControl flower = BuildFlower(w);
            BuildHopterCamera(w, flower.transform);
            world.SetActive(true);
        }

        /// <summary>The flower: its trigger circle, test points, visuals, blossom and sounds.</summary>
        private static CharacterControl BuildFlower(Transform w)
        {
            GameObject go = Engine.Inactive("Flower", w);
            go.layer = 8;
            go.transform.position = new Vector3(0, 2.6f, 0);
            CircleCollider2D body = go.AddComponent<CircleCollider2D>();
            body.radius = 2.8f;
            body.isTrigger = true;
            WorldPhysics physics = go.AddComponent<WorldPhysics>();
            physics.testPoint000_trans = Point("TestPoint000", go.transform, 0, 1);
            physics.testPoint045_trans = Point("TestPoint045", go.transform, 1, 1);
            physics.testPoint090_trans = Point("TestPoint090", go.transform, 1, 0);
            physics.testPoint135_trans = Point("TestPoint135", go.transform, 1, -1);
            physics.testPoint180_trans = Point("TestPoint180", go.transform, 0, -1);
            physics.testPoint225_trans = Point("TestPoint225", go.transform, -1, -1);
            physics.testPoint270_trans = Point("TestPoint270", go.transform, -1, 0);
            physics.testPoint315_trans = Point("TestPoint315", go.transform, -1, 1);

            CharacterSoundInterface sound = go.AddComponent<CharacterSoundInterface>();
            sound.bounce = Sound("BounceSound", go.transform, "bounce", 0.3f);
            sound.fall = Sound("FallSound", go.transform, "fall", 1f);
            sound.fall.loop = true;
            sound.enterWindCurrent = Sound("WindSound", go.transform, "wind", 0.5f);

            CharacterControl flower = go.AddComponent<CharacterControl>();
            GameObject visuals = Engine.Inactive("FlowerVisuals", go.transform);
            visuals.AddComponent<SpriteRenderer>();
            flower._visuals_animator = visuals.AddComponent<Animator>();
            flower._visuals_trans = visuals.transform;
            visuals.SetActive(true);
            flower.flowerBlossom_trans = Point("Blossom", go.transform, 0, 1.5f);
            flower.flowerBlossomLeaf_renderers = flower.flowerBlossom_trans.gameObject.AddComponent<MeshRenderer>();
            flower.flowerBlossom_sound = Sound("BlossomSound", flower.flowerBlossom_trans, "blossom", 1f);
            flower.flowerBlossom_sound.loop = true;
            go.SetActive(true);
            return flower;
        }

        /// <summary>The perspective GameCamera, and the flower's four focus points.</summary>
        private static void BuildHopterCamera(Transform w, Transform flower)
        {
            GameObject go = Engine.Inactive("GameCamera", w);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 2.6f, -85);
            go.AddComponent<Camera>();
            CameraGameControl control = go.AddComponent<CameraGameControl>();
            control.cameraFocus_RU_trans = Point("FocusRightUp", flower, 6, 4);
            control.cameraFocus_LU_trans = Point("FocusLeftUp", flower, -6, 4);
            control.cameraFocus_RD_trans = Point("FocusRightDown", flower, 6, -2);
            control.cameraFocus_LD_trans = Point("FocusLeftDown", flower, -6, -2);
            go.SetActive(true);
        }

        /// <summary>An object of that name with an AudioSource of a clip.</summary>
        private static AudioSource Sound(string name, Transform parent, string clip, float length)
        {
            AudioSource source = Point(name, parent, 0, 0).gameObject.AddComponent<AudioSource>();
            source.clip = Engine.Clip(clip, length);
            source.playOnAwake = false;
            return source;
        }
    }
}
