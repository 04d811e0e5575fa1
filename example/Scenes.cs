using UnityEngine;

namespace Example
{
    /// <summary>The scenes that Unity would load: the boot scene and the battle (art) scenes.</summary>
    public static class Scenes
    {
        /// <summary>Builds the boot scene and hooks the battle scenes to Application.LoadLevelAdditiveAsync.</summary>
        public static void BuildBoot()
        {
            PlayerLoop.SceneLoader = BuildBattle;
            PlayerLoop.BuildScene(delegate
            {
                GameObject camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
                new GameObject("_CharacterCamera").AddComponent<Camera>();

                GameObject sound = new GameObject("_UISound");
                sound.AddComponent<AudioSource>();
                sound.AddComponent<UISounds>();

                GameObject entry = new GameObject("_MainEntry");
                entry.AddComponent<MainEntry>();
                entry.AddComponent<MainEntryOnce>().globalCamera = camera.GetComponent<Camera>();
                entry.AddComponent<UIBehaviour>();
                entry.AddComponent<InputBehaviour>();
                entry.AddComponent<ShowFPS>();
            });
        }

        /// <summary>
        /// A battle scene of any name: the program with its camera and its music, and one of each
        /// art-scene script (a cut prop, the render settings, a random sound, a cloud, a UV animation).
        /// </summary>
        public static void BuildBattle(string name)
        {
            GameObject scene = new GameObject(name);
            scene.AddComponent<AudioSource>();
            scene.AddComponent<CARenderSettings>();
            scene.AddComponent<CARandSnd>().clip = new AudioClip { length = 1 };
            Prop(scene, "Prop").AddComponent<SceneObjectCutter>();
            Prop(scene, "Cloud").AddComponent<CASimpleCloud>();
            GameObject water = Prop(scene, "Water");
            water.AddComponent<Renderer>();
            water.AddComponent<UVAnim>();

            GameObject camera = new GameObject("SceneCamera");
            camera.tag = "MainCamera";
            camera.transform.parent = scene.transform;
            camera.transform.position = new Vector3(0, 2, -10);

            scene.AddComponent<scSceneProgram>().SceneCamera = camera.AddComponent<Camera>();
        }

        /// <summary>
        /// A developer's test scene: a camera and one object holding the named component (tcp: the
        /// TCP host and client pair), with what its inspector fields would hold.
        /// </summary>
        public static void BuildTestScene(string name)
        {
            PlayerLoop.BuildScene(delegate
            {
                GameObject camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
                // The effect demo counts the effects under it: it is the root that effects go under.
                GameObject scene = new GameObject(name == "DSCreateEffect" ? "_EffectRoot" : name);
                switch (name)
                {
                    case "tcp":
                        scene.AddComponent<CATCPConnector>();
                        scene.AddComponent<DSCreateConnection>();
                        break;
                    case "DSCreateEffect":
                        scene.AddComponent<DSCreateEffect>();
                        scene.AddComponent<ShowFPS>();
                        new GameObject("_MainEntry").AddComponent<MainEntry>();
                        break;
                    case "DSMassButtons":
                        scene.AddComponent<DSMassButtons>().buttonTex = new Texture[] { Resources.Load("Texture2D/blank") as Texture };
                        break;
                    case "DSTransform":
                        DSTransform demo = scene.AddComponent<DSTransform>();
                        demo.o1 = Prop(scene, "o1");
                        demo.o1.transform.position = new Vector3(-3, 0, 0);
                        demo.o2 = Prop(scene, "o2");
                        demo.o2.transform.position = new Vector3(3, 0, 0);
                        demo.o3 = Prop(scene, "o3");
                        break;
                    case "CAModelViewer":
                        scene.AddComponent<CAModelViewer>().model = Object.Instantiate(Resources.Load("Model/catapult")) as GameObject;
                        break;
                    case "JustDebug":
                        scene.AddComponent<JustDebug>();
                        break;
                    default:
                        Debug.LogError("No test scene " + name);
                        break;
                }
            });
        }

        private static GameObject Prop(GameObject scene, string name)
        {
            GameObject prop = new GameObject(name);
            prop.transform.parent = scene.transform;
            return prop;
        }
    }
}
