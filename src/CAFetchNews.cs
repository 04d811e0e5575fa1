/*
 * Fetches a news XML document and reads its picture version. A new picture is downloaded only when
 * that version is above the one saved in the player data; otherwise the picture comes from a PNG
 * cached in persistent storage, then from a bundled resource. StartPicture runs once from Start,
 * caches a downloaded picture, saves its version, and hands the texture to Draw for 30 seconds.
 * With no texture at all, the component removes itself. StartText refreshes the stored news text
 * from the same XML.
 */
using UnityEngine;
using System;
using System.Collections;
using STAR.Player;
using System.Xml;
using System.IO;

public class CAFetchNews : MonoBehaviour
{
	private const string FETCH_LOCATION = "http://www.newsfeed.example/push/news.xml";
	public const string HTTP_LOCATION = "http://www.newsfeed.example/";
	
	private Texture2D _texture;
	public bool visible=true;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (StartPicture ());
	}

	void OnDestroy ()
	{

	}

	IEnumerator StartPicture ()
	{
		// Waits one frame before any network work.
		yield return 1;

		// -1 stays only when the fetch fails or no picture element is found; a failed TryParse
		// sets it to 0.
		int version = -1;
		string filename = "push/latest.png";
		bool writeNewVersion = false;

		Texture2D tex = null;


		//load from server
		Debug.Log ("fetch news.xml");
		WWW w = new WWW (FETCH_LOCATION);
		yield return w;

		if (w.error != null || !w.isDone || w.text == null || w.text.Length < 2) {
			Debug.LogError ("can not fetch news.xml");
			w.Dispose ();
		} else {
			try {
				StringReader stream = new StringReader (w.text);
				using (XmlReader xml = XmlReader.Create (stream)) {
					while (xml.Read()) {
						// Only the first picture element is read.
						if (xml.NodeType == XmlNodeType.Element && xml.Name == "picture") {
							string versionS = xml ["version"];
							int.TryParse (versionS, out version);
							break;
						}
					}

					xml.Close ();
				}

				stream.Close ();
				stream.Dispose ();
				w.Dispose ();
			} catch (Exception) {
				Debug.LogError ("invalid XML format");
			}
		}

		// Example: saved 3 and server 4 downloads; saved 4 and server 4 does not. Resetting
		// version to the saved value keeps the write-back below from changing it.
		if (version < 0 || PlayerManager.Data.newsPictureVer >= version) {
			Debug.Log (string.Format ("获取新版本失败，或者不需要下载 saved:{0} version:{1}", PlayerManager.Data.newsPictureVer, version));
			version = PlayerManager.Data.newsPictureVer;

		} else {
			//have new edition
			WWW img = new WWW (HTTP_LOCATION + filename);
			yield return img;
			if (img.error != null || !img.isDone) {
				Debug.LogError ("下载失败");
				img.Dispose ();
			} else {
				Debug.Log ("下载成功");
				UnityEngine.Object asset = img.texture;
				if (asset != null && asset is Texture2D) {
					tex = asset as Texture2D;
					// Set only once the texture is confirmed, so the stored version moves only
					// with a real picture.
					writeNewVersion = true;
					_WriteLocal (tex);
				}

				img.Dispose ();
			}
		}

		// Reached when no download was needed or it failed: the cached file first, the bundled
		// resource if that load reports an error.
		if (tex == null) {
			//try local
			Debug.Log ("加载本地");
			string path = "file://" + Application.persistentDataPath + "/newspic.png";
			Debug.Log (path);
			WWW L = new WWW (path);
			yield return L;
			
			if (L.error != null || !L.isDone) {
				tex = _ReadResource ();
			} else {
				tex = L.texture;
			}

			L.Dispose ();
		}

		// Without a locally written picture the version stays old, so the next run compares
		// against it again.
		if (writeNewVersion && PlayerManager.Data.newsPictureVer != version) {
			Debug.Log ("写入版本");
			PlayerManager.Data.newsPictureVer = version;
			PlayerManager.Save ();
		}

		_texture = tex;

		if (_texture == null) {
			Destroy (this);
		} else {
			StartCoroutine (_AutoHide ());
		}



	}

	IEnumerator _AutoHide ()
	{
		yield return new WaitForSeconds (30f);
		visible = false;

	}

	void _WriteLocal (Texture2D img)
	{
		Debug.Log ("写入本地");
		try {
			// Overwrites the cache file that the local fallback in StartPicture loads.
			FileStream console = File.Create (Application.persistentDataPath + "/newspic.png");
			byte[] toBytes = img.EncodeToPNG ();
			console.Write (toBytes, 0, toBytes.Length);
			console.Close ();
			console.Dispose ();
		} catch (Exception e) {
			Debug.LogError (e);
		}
	}

	/// <summary>
	/// Returns null when the resource is missing or is not a texture.
	/// </summary>
	public static Texture2D _ReadResource ()
	{
		Debug.Log ("加载默认");
		UnityEngine.Object o = 
				Resources.Load ("Push/latest");
		if (o != null && o is Texture2D) {
			return o as Texture2D;
		}
		return null;
	}

	IEnumerator StartText ()
	{
		// Fetches unless the saved timestamp, compared as DateTime ticks, lies between now and one
		// day from now.
		if (!(PlayerManager.Data.timeStamp < System.DateTime.Now.AddDays (1).Ticks
			&& PlayerManager.Data.timeStamp > System.DateTime.Now.Ticks)) {
			WWW w = new WWW (FETCH_LOCATION);
			yield return w;


			if (w.error != null || !w.isDone || w.text == null || w.text.Length < 2) {
				Debug.LogError ("can not fetch fetch.xml");
			} else {


				StringReader stream = new StringReader (w.text);

				Debug.Log ((int)w.text [0]);
				// A leading character with code 65279 is read off the reader so the XmlReader
				// starts at the markup.
				if (w.text [0] == 65279) {
					stream.Read ();
				}

				using (XmlReader xml = XmlReader.Create (stream)) {
					while (xml.Read()) {
						if (xml.NodeType == XmlNodeType.Element && xml.Name == "message") {
							string timeStampS = xml ["timeStamp"];
							long timeStamp = 0;
							long.TryParse (timeStampS, out timeStamp);
							// The message's inner XML becomes the news text and is saved with its
							// timestamp; an unparsable timestamp is stored as 0.
							PlayerManager.Data.news = xml.ReadInnerXml ();
							PlayerManager.Data.timeStamp = timeStamp;
							PlayerManager.Save ();
							break;
						}
					}
				
					xml.Close ();
				}

				stream.Close ();
				stream.Dispose ();
				w.Dispose ();

			}
		}

		// Prints the stored news whether or not a fetch happened.
		ShowFPS.PrintString (PlayerManager.Data.news);
	}

	public void Draw ()
	{
		// Centered horizontally with its bottom edge 8 pixels above the screen bottom;
		// GUI.DrawTexture needs a GUI pass, so callers draw from OnGUI.
		if (visible && _texture != null) {
			GUI.DrawTexture (new Rect ((Screen.width - _texture.width) / 2f, Screen.height - _texture.height - 8f, _texture.width, _texture.height), _texture);
		}
	}
}
