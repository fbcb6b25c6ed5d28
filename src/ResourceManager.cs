/*
 * Keeps loaded assets in a dictionary keyed by resource name and fills it either from the built-in
 * Resources folder or from a per-platform asset bundle downloaded from baseUrl. LoadResource is
 * the coroutine that fills an entry, and GetResource only reads what is already there, returning
 * null until a load has finished. Downloads report progress, use the cache when a version is
 * cached, and retry until five failures in total, after which an error panel is shown. The static
 * methods go through inst, so Awake must have run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class ResourceManager : MonoBehaviour 
{
	public static ResourceManager inst;
	
	private Dictionary<string, object> resources = new Dictionary<string, object>();
	private Dictionary<string, Hash128> versions = new Dictionary<string, Hash128>();
	public string basePath = "myApp";
	public string baseUrl = "http://build.example/assets";
	
	/// <summary>
	/// Holds the bundle from the most recent download, and DisposeResource unloads this bundle
	/// whatever name it is given.
	/// </summary>
	public AssetBundle CURR;

	public delegate void FinishDelegate();
	public delegate void ProgressDelegate(float percent);
	
	private bool manifestInitialized = false;
 
	private int errorCount = 0;
	
	
	public static object GetResource(string resourceName) 
	{
		return inst.GetResourceInst(resourceName);
	}
	public static Component GetResource(string resourceName, System.Type type) 
	{
		GameObject resource = inst.GetResourceInst(resourceName) as GameObject;
		return resource != null ? resource.GetComponent(type) : null;
	}
	
	public static void FreeResources(string[] resourcesNames) 
	{
		inst.FreeResourcesInst(resourcesNames);
	}

	public void DisposeResource(string resourceName) 
	{
		Debug.Log(resourceName);
		// CleanCache removes every cached bundle, not only this resource's.
		if (Caching.IsVersionCached(ResourceURL(resourceName), GetVersion(resourceName)))
		{
			Caching.CleanCache();
		}
		
			WWW request = new WWW(ResourceURL(resourceName)); 
				// Unload(true) also destroys objects already loaded from that bundle.
				if (CURR != null) CURR.Unload(true);
				
				resources.Remove(resourceName);
	}

	
	void Awake () 
	{
		inst = this;
	}
	
	IEnumerator Start () 
	{
		return null;
	}

	private bool IsResourceUncached(string resourceName)
	{
		return ! Caching.IsVersionCached(ResourceURL(resourceName), GetVersion(resourceName));
	}
	
	private object GetResourceInst(string resourceName) 
	{
		Debug.Log("ResourceManager: ask for resource: " + resourceName);
		if (!resources.ContainsKey(resourceName))
		{
			Debug.Log("ResourceManager: ready resource not found: " + resourceName);
			return null;
		}
		Debug.Log("ResourceManager: ready resource found: " + resourceName);
		return resources[resourceName];
	}
	
	private string NetworkResourcePath(string resourceName) 
	{
		// Platforms not listed here, the editor among them, give null, which joins as empty text.
		return GetPlatformFolderForAssetBundles(Application.platform) + "/" + resourceName;
	}
	
	private string ResourceURL(string resourceName)
	{
		var protocolPrefix = "http://";
		if (baseUrl.StartsWith("http:") || baseUrl.StartsWith("https:"))
			protocolPrefix = string.Empty;
			
		return protocolPrefix + baseUrl + "/" + NetworkResourcePath(resourceName);
	}
	
	private Hash128 GetVersion(string resourceName)
	{
		if (versions.ContainsKey(resourceName))
		{
			return versions[resourceName];
		}
		return new Hash128();
	}

	/// <summary>
	/// Built-in Resources are tried first, and the network is used only when that fails and nothing
	/// is stored under the name yet.
	/// </summary>
	[ExecuteInEditMode]
	public IEnumerator LoadResource(string resourceName, System.Type type, ProgressDelegate progressDelegate = null) 
	{
		
		object resource = Resources.Load(resourceName);
		
		if(resource == null && !resources.ContainsKey(resourceName))
		{
			
			WWW download = new WWW(ResourceURL(resourceName));
			
			if (!Caching.IsVersionCached(ResourceURL(resourceName), GetVersion(resourceName)))
			{
				// Uncached downloads are polled once per frame, so the delegate receives progress
				// rising from 0 to 1.
				while (!download.isDone) 
				{
					if(progressDelegate != null)
						progressDelegate(download.progress);
					yield return null;
				}
				if(string.IsNullOrEmpty(download.error))
					Singleton<Loader>.inst.DisableLoader();
			}
			else
			{
				Debug.Log("Loading from cache: " + resourceName);
			}
			
			yield return download;
			
			// The asset name inside the bundle is the last path segment, so ui/menu gives menu.
			var resourceShortName = resourceName.Split('/').Last();
			
			if(!string.IsNullOrEmpty(download.error))    
			{
				Debug.Log("Error while downloading resource (" + ResourceURL(resourceName) + "):" + download.error);
				errorCount++;
				download.Dispose();
				
				// After five failures a null entry is stored, so later lookups return null, and
				// the load gives up.
				if (errorCount >= 5)
				{
					if (!resources.ContainsKey(resourceName))
					{
						resources.Add(resourceName, resource);
					}
					Debug.Log("Connection Error! Press F5");
					Singleton<Loader>.inst.DisplayErrorPanel();
					yield break;
				}
				
				// The retry runs as a new coroutine with no progress delegate, so a caller waiting
				// on this one resumes before the retry finishes.
				StartCoroutine(LoadResource(resourceName, type, null));
				yield break;
			}

			AssetBundleRequest request = null;
			
			try
			{                         
				request = download.assetBundle.LoadAssetAsync(resourceShortName, type);
			    CURR = download.assetBundle;
				Debug.Log("CURR " + CURR.name);
			}
			catch (System.Exception e)
			{
				Debug.Log("Exception recived, while unpack" + resourceShortName + " Exception is: " + e.Message);
				download.Dispose();
				yield break;
			}
			
			request.priority = 0;
			
			if (!Caching.IsVersionCached(ResourceURL(resourceName), GetVersion(resourceName)))
			{
				while(!request.isDone)
				{
					yield return null;       
				}
			}
           
            resource = request.asset;

			// A null asset triggers one more LoadAssetAsync attempt, and its result is kept even
			// if it is still null.
			if(resource == null)
			{
				Debug.Log("Can't load resource: " + ResourceURL(resourceName));
				request = download.assetBundle.LoadAssetAsync(resourceShortName, type);
				while(!request.isDone)
				{
					yield return null;       
				}
				
				if (request.asset == null)
				{
					Debug.Log("Loading resource failed 2 times " + ResourceURL(resourceName));
				}
				resource = request.asset;
			}
			download.Dispose();
		}
		// An existing non-null entry is not overwritten, but a null entry left by the failure path
		// can be replaced.
		if (!resources.ContainsKey(resourceName) || resources[resourceName] == null)
		{
			resources[resourceName] = resource;
		}
		yield return null;
	}

	private bool ResourceIsNotLoaded(string name) 
	{
		return !resources.ContainsKey(name);
	}

	private bool IsNetworkResource(string resourceName)
	{
		return Resources.Load(resourceName) == null;
	}

	private int StrDateToInt(string stringDate)
	{
		// Parse follows the current culture and throws on text it cannot read; the result is whole
		// seconds from a fixed reference moment, cut to int.
		var dateTime = System.DateTime.Parse(stringDate);
		
		var totalSec = (dateTime - new System.DateTime(2012, 1, 1)).TotalSeconds;
		return (int)totalSec;
	}
	
	private static string GetPlatformFolderForAssetBundles(RuntimePlatform platform)
	{
		switch(platform)
		{
		case RuntimePlatform.Android:
			return "Android";
		case RuntimePlatform.IPhonePlayer:
			return "iOS";
		case RuntimePlatform.OSXWebPlayer:
		case RuntimePlatform.WindowsWebPlayer:
			return "WebPlayer";
		case RuntimePlatform.WindowsPlayer:
			return "Windows";
		case RuntimePlatform.OSXPlayer:
			return "OSX";
        case RuntimePlatform.WebGLPlayer:
            return "WebGL";
		default:
			return null;
		}
	}
}
