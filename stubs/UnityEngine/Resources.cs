// A stand-in for the Unity engine: assets loaded from the Resources folder beside the program,
// textures, and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { return new UTF8Encoding(false).GetString(m_Bytes); } }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class RenderTexture : Texture
    {
    }

    public class Texture2D : Texture
    {
        private readonly byte[] m_Png;
        private Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[Math.Max(0, width * height)];
        }

        private Texture2D(byte[] png, int width, int height)
        {
            m_Png = png;
            this.width = width;
            this.height = height;
        }

        /// <summary>A texture from PNG bytes, its size read from the header; null when they are no PNG.</summary>
        internal static Texture2D FromPng(byte[] png, string name)
        {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (png == null || png.Length < 24)
            {
                return null;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (png[i] != signature[i])
                {
                    return null;
                }
            }
            int w = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
            int h = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
            return new Texture2D(png, w, h) { name = name };
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (m_Pixels != null && x >= 0 && y >= 0 && x < width && y < height)
            {
                m_Pixels[y * width + x] = color;
            }
        }

        /// <summary>
        /// Apply does nothing in this stub, and SetPixel only writes the pixel array, while Unity's
        /// Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>The PNG the texture was read from; a texture drawn here has none.</summary>
        public byte[] EncodeToPNG()
        {
            return m_Png;
        }
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Contains always gives false and Load always gives null in this stub, so no bundle ever
        /// holds an asset, unlike Unity, which looks the name up in the bundle's contents.
        /// </summary>
        public bool Contains(string name) { return false; }
        public Object Load(string name) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>
    /// Loads Resources/PATH beside the program: .xml and .txt give a TextAsset, .png a Texture2D,
    /// .prefab a GameObject (a line per object: "child/path: Component, Component"). A missing
    /// file gives null.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object o;
            if (s_Loaded.TryGetValue(path, out o))
            {
                return o;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".xml"))
            {
                o = new TextAsset(File.ReadAllBytes(file + ".xml"));
            }
            else if (File.Exists(file + ".txt"))
            {
                o = new TextAsset(File.ReadAllBytes(file + ".txt"));
            }
            else if (File.Exists(file + ".png"))
            {
                o = Texture2D.FromPng(File.ReadAllBytes(file + ".png"), path);
            }
            else if (File.Exists(file + ".prefab"))
            {
                o = LoadPrefab(file + ".prefab", Path.GetFileName(path));
            }
            if (o != null)
            {
                o.name = o.name ?? Path.GetFileName(path);
                s_Loaded[path] = o;
            }
            return o;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded in this stub: the operation comes back already done and every
            // asset stays cached in s_Loaded, while Unity frees the assets that nothing refers to.
            return new AsyncOperation { m_IsDone = true };
        }

        private static GameObject LoadPrefab(string file, string name)
        {
            GameObject root = new GameObject(name, true);
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                int colon = line.IndexOf(':');
                string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
                GameObject go = root;
                if (path.Length > 0 && path != ".")
                {
                    foreach (string part in path.Split('/'))
                    {
                        Transform child = go.transform.Find(part);
                        if (child == null)
                        {
                            GameObject made = new GameObject(part, true);
                            made.transform.parent = go.transform;
                            child = made.transform;
                        }
                        go = child.gameObject;
                    }
                }
                if (colon < 0)
                {
                    continue;
                }
                foreach (string typeName in line.Substring(colon + 1).Split(','))
                {
                    if (typeName.Trim().Length > 0)
                    {
                        go.AddComponent(FindType(typeName.Trim()));
                    }
                }
            }
            return root;
        }

        private static Type FindType(string name)
        {
            Type t = Type.GetType("UnityEngine." + name);
            if (t != null)
            {
                return t;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name);
                if (t != null)
                {
                    return t;
                }
            }
            throw new TypeLoadException("No component type " + name);
        }
    }

    /// <summary>file:// reads the file; http:// does a real GET on a thread (the proxy settings of the environment apply).</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private volatile bool m_IsDone;
        private byte[] m_Bytes;
        private string m_Error;
        private readonly string m_Url;

        public WWW(string url)
        {
            m_Url = url;
            if (url.StartsWith("file://"))
            {
                try
                {
                    m_Bytes = File.ReadAllBytes(url.Substring("file://".Length));
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                m_IsDone = true;
                return;
            }
            new Thread(Get) { IsBackground = true }.Start();
        }

        private void Get()
        {
            try
            {
                using (HttpResponseMessage r = s_Client.GetAsync(m_Url).GetAwaiter().GetResult())
                {
                    if (r.IsSuccessStatusCode)
                    {
                        m_Bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    }
                    else
                    {
                        m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_IsDone = true;
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached in this stub, so each call fetches
            // again, unlike Unity, which keeps a versioned copy in its cache.
            return new WWW(url);
        }

        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// Progress here jumps from 0 to 1, while Unity reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return m_IsDone ? 1 : 0; } }
        public string error { get { return m_IsDone ? m_Error : null; } }
        public byte[] bytes { get { return m_IsDone ? m_Bytes : null; } }
        public string text { get { return m_IsDone && m_Bytes != null ? Encoding.UTF8.GetString(m_Bytes) : null; } }
        public Texture2D texture { get { return m_IsDone ? Texture2D.FromPng(m_Bytes, m_Url) : null; } }
        /// <summary>
        /// Always null in this stub, while Unity gives the AssetBundle that the request downloaded.
        /// </summary>
        public AssetBundle assetBundle { get { return null; } }

        public void Dispose()
        {
        }
    }
}
