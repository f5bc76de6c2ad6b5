using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class FerrAndEffectsTests : EngineTest
    {
        /// <summary>
        /// One field of each kind MakeShallow writes: string, int, bool, enum and null. The enum is
        /// written by its name.
        /// </summary>
        public class Settings
        {
            public string title = "Wheel";
            public int level = 3;
            public bool locked = true;
            public Space space = Space.Self;
            public string note = null;
        }

        [Fact]
        public void JsonParsesAndPrintsANestedObject()
        {
            string text = "{\"name\":\"Level 1: Runner\",\"stars\":[1,2.5,-3],\"done\":true,\"best\":null,\"inner\":{\"list\":[],\"empty\":{},\"off\":false}}";

            // Spaces are added after each opening brace and around each comma, yet ToString gives
            // back the original text, so parsing skips the whitespace and printing adds none. 2.5
            // and -3 print unchanged.
            Ferr_JSONValue value = Ferr_JSON.Parse(text.Replace(",", " , ").Replace("{", "{ "));

            Assert.False(Ferr_JSON.failed);
            Assert.Equal(Ferr_JSONType.Array, value["stars"].type);
            Assert.Equal(false, value["inner"]["off"].data);
            Assert.Equal(text, value.ToString());
        }

        [Fact]
        public void JsonParseOfBadTextFailsWithoutThrowing()
        {
            // One string lacks its closing brace and the other has an extra colon and value.
            foreach (string bad in new[] { "{\"a\":1", "{\"a\":1:2}" })
            {
                Ferr_JSON.Parse(bad);
                // failed and error describe the last Parse only, so each check follows its own
                // call.
                Assert.True(Ferr_JSON.failed, bad);
                Assert.NotNull(Ferr_JSON.error);
            }

            Ferr_JSON.Parse("[]");
            Assert.False(Ferr_JSON.failed);
            // A good parse clears error back to null.
            Assert.Null(Ferr_JSON.error);
        }

        [Fact]
        public void MakeShallowWritesAnObjectsPublicFields()
        {
            Assert.Equal("{\"title\":\"Wheel\",\"level\":3,\"locked\":true,\"space\":\"Self\",\"note\":null}", Ferr_JSON.MakeShallow(new Settings()).ToString());
        }

        [Fact]
        public void ColourHexRoundTripsAndAWrongLengthGivesRed()
        {
            Color c = Ferr_Color.FromHex("FF8000C0");

            // Two hex digits per channel in RGBA order: 80 is 128 and C0 is 192, each divided by
            // 255.
            Assert.Equal(new[] { 1f, 128 / 255f, 0f, 192 / 255f }, new[] { c.r, c.g, c.b, c.a });
            Assert.Equal("FF8000C0", Ferr_Color.ToHex(c));
            // With the hash sign, the string isn't eight characters long, so FromHex gives red.
            Assert.Equal(Ferr_Color.ToHex(Color.red), Ferr_Color.ToHex(Ferr_Color.FromHex("#FF8000")));
        }

        private static GameObject Effect(string name, Transform parent, float duration)
        {
            GameObject go = Engine.Inactive(name, parent);
            go.AddComponent<ParticleSystem>().duration = duration;
            return go;
        }

        [Fact]
        public void AutoDestructShurikenRemovesTheEffectOnceItsChildrenAreDeadToo()
        {
            GameObject spark = Effect("Spark", null, 1f);
            spark.AddComponent<CFX_AutoDestructShuriken>();
            Effect("Trail", spark.transform, 3f).SetActive(true);
            spark.SetActive(true);

            Engine.Run(2.5f);
            // The spark's own system lasts 1 s, but its child trail lasts 3 s, so at 2.5 s the
            // spark stays alive.
            Assert.True(spark != null && spark.activeSelf);
            Engine.Run(2f);
            // By 4.5 s both systems are done and the spark is destroyed.
            Assert.True(spark == null);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ShurikenThreadFixReenablesEmissionAFrameLater()
        {
            GameObject go = Engine.Inactive("Burst", null);
            go.AddComponent<CFX_ShurikenThreadFix>();
            GameObject child = Effect("Sparks", go.transform, 0.5f);
            child.SetActive(true);

            go.SetActive(true);
            // Activating the parent turns the child's emission off.
            Assert.False(child.GetComponent<ParticleSystem>().enableEmission);
            Engine.Frame();
            Assert.True(child.GetComponent<ParticleSystem>().enableEmission);
        }

        [Fact]
        public void DemoScriptsMoveTheirObjects()
        {
            GameObject shot = Engine.Inactive("Shot", null);
            shot.AddComponent<CFX3_Demo_Translate>();
            shot.SetActive(true);
            GameObject cam = Engine.Inactive("Camera", null);
            cam.transform.position = new Vector3(10, 0, 0);
            cam.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = new GameObject("Center").transform;
            cam.SetActive(true);
            CFX_Demo_RotateCamera.rotating = true;

            Engine.Run(1f);
            // Over 1 s the camera turns 30 degrees around the centre, starting from x 10: (10 cos
            // 30°, 0, -10 sin 30°). Over the same second the shot reaches z 30.
            Vector3 turned = new Vector3(10 * Mathf.Cos(30 * Mathf.Deg2Rad), 0, -5);
            Assert.Equal(0f, (shot.transform.position - new Vector3(0, 0, 30)).magnitude, 3);
            Assert.Equal(0f, (cam.transform.position - turned).magnitude, 3);

            CFX_Demo_RotateCamera.rotating = false;
            Engine.Run(1f);
            // rotating is a static flag; with it off, another second leaves the camera where it
            // was.
            Assert.Equal(0f, (cam.transform.position - turned).magnitude, 3);
        }

        [Fact]
        public void AutodestructWhenNoChildrenWaitsForTheLastChild()
        {
            GameObject holder = new GameObject("Holder", typeof(CFX_AutodestructWhenNoChildren));
            GameObject a = new GameObject("A");
            GameObject b = new GameObject("B");
            a.transform.SetParent(holder.transform);
            b.transform.SetParent(holder.transform);

            Object.Destroy(a);
            Engine.Run(0.1f);
            // The holder stays while B is still its child.
            Assert.True(holder != null);
            Object.Destroy(b);
            Engine.Run(0.1f);
            // Once its last child is gone, the holder is destroyed.
            Assert.True(holder == null);
        }
    }
}
